/*
 * Spell that restores (10 + skill[2]) percent of max HP, for example 12% of 500 is 60. Its
 * cooldown is cut by num_item[50].
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MagicMenuHeal : MagicMenu
{
	protected override void Action()
	{
		long rat=10+player.skill[2];
		long add=(long)(player.hp_max*(rat/100d));
		player.AddHp(add);
		goNotActive();
		Sound.PlaySe("se_mheal",16);
		mainMgr.DispIcon("IconHeal");
	}

	protected override void setSpanTicks()
	{
		spanSecond=spanSecondOrg-mainMgr.num_item[50];
		if(spanSecond<=0) {
			spanSecond=0;
		}
		base.setSpanTicks();
	}
}
