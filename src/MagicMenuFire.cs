/*
 * Spell that hits the first clickable child of Stage whose name starts with Enemy several times,
 * then resolves death through CheckedDead. It starts a cooldown shortened by num_item[51]; with no
 * target it shows a message instead.
 */
using UnityEngine;

public class MagicMenuFire : MagicMenu
{
	protected override void Action()
	{
		GameObject oStage=GameObject.Find("Stage");
		if(oStage!=null) {
			foreach(Transform tr in oStage.transform) {
				if(tr.name.IndexOf("Enemy")==0) {
					Enemy _enemy=tr.GetComponent<Enemy>();
					if(_enemy.isClick==true) {
						Sound.PlaySe("se_mattack",17);
						string pre="SlashB";
						GameObject obj=(GameObject)Resources.Load("Prefabs/Common/"+pre);
						if(obj!=null) {
							GameObject go=Instantiate(obj);
							go.transform.position=base.transform.position;
						}
						// Plain strength minus defense, at least 1, without the 10% terms that
						// melee uses.
						long dmg=player.str-_enemy.def;
						if(dmg<=0) {
							dmg=1;
						}
						// 3 + skill[3] hits that stop once hp reaches 0: str 40, def 10 and
						// skill[3] 2 deal up to 5 x 30 = 150.
						for(int i=0,l=3+player.skill[3];i<l;i++) {
							_enemy.hp-=dmg;
							if(_enemy.hp<=0) {
								break;
							}
						}
						// mainMgr.max is passed as the critical roll, so a survivor gets the big
						// shake when it reaches the enemy's luck.
						_enemy.CheckedDead(mainMgr.max);
						goNotActive();
						mainMgr.DispIcon("IconAttack");
						if(_enemy.hp<=0) {
							if( (_enemy.isDrop==false) || (mainMgr.isAutoEnemyTreasure==false) ) {
								GameObject obj2=GameObject.Find("HeadRightEnemy/Enemy");
								if(obj2!=null) {
									Enemy _enemy2=obj2.GetComponent<Enemy>();
									_enemy2.ExecDead();
								}
							}
						}
						return;
					}
				}
			}
		}
		string s="It can not be used where there is no target.";
		if(Application.systemLanguage==SystemLanguage.Japanese) {
			s="標的が無い場所では使えません。";
		}
		mainMgr.ShowHeadRightBase(string.Empty,s);
	}

	protected override void setSpanTicks()
	{
		spanSecond=spanSecondOrg-mainMgr.num_item[51];
		if(spanSecond<=0) {
			spanSecond=0;
		}
		base.setSpanTicks();
	}
}
