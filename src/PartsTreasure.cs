using System;
using UnityEngine;

/// <summary>
/// Treasure chest left by a kill: it drops in, and a tap takes its item and ends the battle.
/// </summary>
public class PartsTreasure : Chara
{
	[NonSerialized]
	public int item_id;
	private int status;
	private Vector3 position_org;

	/// <summary>
	/// Drops in as an enemy does and is clickable once it has landed.
	/// </summary>
	public void StartDisp()
	{
		status=10;
		isClick=false;
		position_org=base.transform.position;
		position_org.y=-0.88f;
		Vector3 ve=base.transform.position;
		ve.y=position_org.y+5.2f;
		base.transform.position=ve;
	}

	private void FixedUpdate()
	{
		if(status==10) {
			Vector3 ve=base.transform.position;
			ve.y-=0.3f;
			if(ve.y<=position_org.y) {
				ve.y=position_org.y;
				status=20;
				isClick=true;
			}
			base.transform.position=ve;
		}
	}

	protected override void ClickOther()
	{
		Sound.PlaySe("se_treasure",12);
		mainMgr.num_item[item_id]++;
		mainMgr.HeadRightItem(item_id);
		player.RefreshTextParams();
		mainMgr.isBattle=false;
		mainMgr.SavePlayerPrefs();
		Destroy(base.gameObject);
	}
}
