/*
 * Pickup built on Chara that loads its localized name and description from the item table when
 * specify_item_id is positive. Clicking it adds one item_id to the inventory, saves and destroys
 * the pickup.
 */
using System.Data;
using UnityEngine;

public class Item : Chara
{
	public int item_id;
	public int specify_item_id;
	public string item_code=string.Empty;

	protected override void Awake()
	{
		base.Awake();
		if(specify_item_id>0) {
			DataTable dt=Tool.mainDB.ExecuteQuery("SELECT * FROM item WHERE item_id = "+specify_item_id);
			foreach(DataRow dr in dt.Rows) {
				name=((string)dr["name_en"]);
				message=((string)dr["description_en"]);
				if(Application.systemLanguage==SystemLanguage.Japanese) {
					name=((string)dr["name"]);
					message=((string)dr["description"]);
				}
			}
		}
	}

	public override void SetCode(string pcode)
	{
		// Codes are prefixed with Item/.
		code="Item/"+pcode;
	}

	protected override void ClickOther()
	{
		mainMgr.num_item[item_id]++;
		Sound.PlaySe("se_treasure_get",13);
		player.RefreshTextParams();
		mainMgr.SavePlayerPrefs();
		Destroy(base.gameObject);
	}
}
