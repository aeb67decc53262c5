/*
 * Spell that works outside battle. It scans the current floor's event rows by ascending distance
 * for the first row whose map_code is S, W or D and whose optional flag and item conditions hold.
 * It then moves mainMgr.distance there and warps to the floor code joined with that distance. If
 * no row qualifies, a head-left message is shown; the cooldown is cut by num_item[52].
 */
using System.Data;
using UnityEngine;

public class MagicMenuWarp : MagicMenu
{
	protected override void Action()
	{
		if(mainMgr.isBattle==true) {
			string s="Can not be used during battle.";
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				s="戦闘中は使用できません";
			}
			mainMgr.ShowHeadRightBase(string.Empty,s);
			return;
		}
		DataTable dt;
		bool isWarp=false;
		dt=Tool.mainDB.ExecuteQuery("SELECT * FROM event WHERE floor_code = '"+EscapeSql(mainMgr.floor_code)+"' ORDER BY distance ASC");
		foreach(DataRow dr in dt.Rows) {
			// Only events with a map_code are considered.
			if( (dr["map_code"]!=null) && ((string)dr["map_code"]!=string.Empty) ) {
				bool flag=true;
				// Compares mainMgr.flag[condition_flag] with condition_flag_num using the stored
				// operator; flag[3] = 2 with >= and 1 passes, and any other operator leaves flag
				// true.
				if( (flag==true) && (dr["condition_flag"]!=null) && (dr["condition_flag_expression"]!=null) && (dr["condition_flag_num"]!=null) ) {
					int cnd_flag=(int)dr["condition_flag"];
					string cnd_flag_expression=((string)dr["condition_flag_expression"]);
					int cnd_flag_num=(int)dr["condition_flag_num"];
					if(cnd_flag_expression=="<") {
						flag=(mainMgr.flag[cnd_flag]<cnd_flag_num);
					} else if(cnd_flag_expression=="<=") {
						flag=(mainMgr.flag[cnd_flag]<=cnd_flag_num);
					} else if(cnd_flag_expression=="==") {
						flag=(mainMgr.flag[cnd_flag]==cnd_flag_num);
					} else if(cnd_flag_expression==">=") {
						flag=(mainMgr.flag[cnd_flag]>=cnd_flag_num);
					} else if(cnd_flag_expression==">") {
						flag=(mainMgr.flag[cnd_flag]>cnd_flag_num);
					}
				}
				// Checked only when the flag condition passed, comparing the inventory count in
				// the same way.
				if( (flag==true) && (dr["condition_item"]!=null) && (dr["condition_item_expression"]!=null) && (dr["condition_item_num"]!=null) ) {
					int cnd_item=(int)dr["condition_item"];
					string cnd_item_expression=((string)dr["condition_item_expression"]);
					int cnd_item_num=(int)dr["condition_item_num"];
					if(cnd_item_expression=="<") {
						flag=(mainMgr.num_item[cnd_item]<cnd_item_num);
					} else if(cnd_item_expression=="<=") {
						flag=(mainMgr.num_item[cnd_item]<=cnd_item_num);
					} else if(cnd_item_expression=="==") {
						flag=(mainMgr.num_item[cnd_item]==cnd_item_num);
					} else if(cnd_item_expression==">=") {
						flag=(mainMgr.num_item[cnd_item]>=cnd_item_num);
					} else if(cnd_item_expression==">") {
						flag=(mainMgr.num_item[cnd_item]>cnd_item_num);
					}
				}
				if(flag==true) {
					string map_code=((string)dr["map_code"]);
					if( (map_code=="S") || (map_code=="W") || (map_code=="D") ) {
						isWarp=true;
						// next_floor below is built from this distance: floor F1 at distance 30
						// gives F1-30.
						mainMgr.distance=(int)dr["distance"];
						break;
					}
				}
			}
		}
		if(isWarp==false) {
			string s="Why can not move";
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				s="何故かワープできません";
			}
			mainMgr.RefreshHeadLeftMessage(s);
			return;
		}
		Sound.PlaySe("se_mwarp",18);
		mainMgr.next_floor=mainMgr.floor_code+"-"+mainMgr.distance.ToString();
		mainMgr.isForcedMoveFade=true;
		mainMgr.MoveWarp();
		goNotActive();
		mainMgr.DispIcon("IconFront2");
	}

	protected override void setSpanTicks()
	{
		// One second less per count, with a floor of 0.
		spanSecond=spanSecondOrg-mainMgr.num_item[52];
		if(spanSecond<=0) {
			spanSecond=0;
		}
		base.setSpanTicks();
	}
}
