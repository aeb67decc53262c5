/*
 * Spell that works outside battle unless mainMgr.isEnemyNone is set. It queries the enemies
 * allowed on the current floor at the current distance, lowest level first, and summons the first
 * one with a prefab. The new Enemy's stats are filled from the enemy table, it is parented to
 * Stage and dropped in with StartDisp, and the cooldown starts. Otherwise a no-enemies message is
 * shown.
 */
using System;
using System.Data;
using UnityEngine;
using UnityEngine.UI;

public class MagicMenuSamons : MagicMenu
{
	protected override void Action()
	{
		if(mainMgr.isBattle==true) {
			string msg="Can not be used during battle.";
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				msg="戦闘中は使用できません";
			}
			mainMgr.ShowHeadRightBase(string.Empty,msg);
			return;
		}
		string spr_name=string.Empty;
		if(mainMgr.isEnemyNone==false) {
			GameObject obj;
			string sqlStr="SELECT * FROM enemy_condition INNER JOIN enemy ON enemy_condition.enemy_code = enemy.enemy_code"
				+" WHERE enemy_condition.floor_code = '"+EscapeSql(mainMgr.floor_code)+"' AND enemy_condition.distance_from <= "+mainMgr.distance.ToString()+" AND enemy_condition.distance_to >= "+mainMgr.distance.ToString()+" ORDER BY enemy.level ASC";
			DataTable dt=Tool.mainDB.ExecuteQuery(sqlStr);
			Debug.Log(sqlStr);
			int row_cnt=dt.Rows.Count;
			if(row_cnt>0) {
				foreach(DataRow dr in dt.Rows) {
					spr_name="Prefabs/Enemy/"+(string)dr["enemy_code"];
					obj=(GameObject)Resources.Load(spr_name);
					// Rows without a prefab in Resources are skipped, so the next level up is
					// tried.
					if(obj!=null) {
						Sound.PlaySe("se_msammons",19);
						DataTable dt2=Tool.mainDB.ExecuteQuery("SELECT * FROM enemy WHERE enemy_code = '"+EscapeSql((string)dr["enemy_code"])+"'");
						foreach(DataRow dr2 in dt2.Rows) {
							long temp_hp=Convert.ToInt64(dr2["hp"]);
							// The same hundredths-of-a-percent reduction as in Enemy.Awake.
							long num=(long)(((double)temp_hp/10000d)*mainMgr.num_item[44]);
							temp_hp=temp_hp-num;
							// Awake has already run on Instantiate, so these assignments replace
							// whatever it set.
							GameObject go=Instantiate(obj);
							Enemy _enemy=go.GetComponent<Enemy>();
							_enemy.enemy_code=((string)dr2["enemy_code"]);
							_enemy.enemyName=((string)dr2["name_en"]);
							_enemy.level=Convert.ToInt64(dr2["level"]);
							_enemy.hp_max=Convert.ToInt64(dr2["hp"]);
							_enemy.hp=temp_hp;
							_enemy.str=Convert.ToInt64(dr2["str"]);
							_enemy.def=Convert.ToInt64(dr2["def"]);
							_enemy.speed=Convert.ToInt64(dr2["speed"]);
							_enemy.luck=Convert.ToInt64(dr2["luck"]);
							_enemy.exp=Convert.ToInt64(dr2["exp"]);
							_enemy.enemyMessage=((string)dr2["message_en"]);
							_enemy.item_id=(int)dr2["item_id"];
							_enemy.item_drop_rate=(int)dr2["item_drop_rate"];
							// This scale and parent are set again below, leaving scale 2 and Stage
							// as the parent.
							go.transform.parent=base.gameObject.transform;
							go.transform.localScale=new Vector3(1.5f,1.5f,1f);
							if(Application.systemLanguage==SystemLanguage.Japanese) {
								_enemy.enemyName=((string)dr2["name"]);
								_enemy.enemyMessage=((string)dr2["message"]);
							}
							go.transform.localScale=new Vector3(2f,2f,1f);
							go.tag="Stage";
							go.transform.parent=stage.transform;
							// StartDisp sets isBattle and begins the drop-in; the return limits
							// the spell to one summon.
							_enemy.StartDisp();
							goNotActive();
							mainMgr.DispIcon("IconSamons");
							return;
						}
					}
				}
			}
		}
		string s="There are no enemies here.";
		if(Application.systemLanguage==SystemLanguage.Japanese) {
			s="この地点には敵の気配が全くないようだ。。。";
		}
		mainMgr.ShowHeadRightBase(string.Empty,s);
	}
}
