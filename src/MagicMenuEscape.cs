/*
 * Spell that works only during battle; it forces a slow move back. Its cooldown is shortened by
 * num_item[53] seconds.
 */
using UnityEngine;

public class MagicMenuEscape : MagicMenu
{
	protected override void Action()
	{
		if(mainMgr.isBattle==false) {
			string s="Can only be used during battle.";
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				s="戦闘中しか使用できません";
			}
			mainMgr.ShowHeadRightBase(string.Empty,s);
			return;
		}
		Sound.PlaySe("se_mescape",20);
		// Escape goes back 50 minus num_item[59] spots, never fewer than 1.
		long cnt=50-mainMgr.num_item[59];
		if(cnt<=1) {
			cnt=1;
		}
		mainMgr.isForcedMoveFade=true;
		mainMgr.MoveSlow("back",(int)cnt);
		mainMgr.DispIcon("IconBack2");
		goNotActive();
	}

	protected override void setSpanTicks()
	{
		// One second less per count, with a floor of 0: 5 with a count of 2 gives 3.
		spanSecond=spanSecondOrg-mainMgr.num_item[53];
		if(spanSecond<=0) {
			spanSecond=0;
		}
		base.setSpanTicks();
	}
}
