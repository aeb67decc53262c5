using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

/// <summary>
/// The spot the player stands on: enemies, placed things and chests are its children; a tap walks
/// forward.
/// </summary>
public class Stage : MonoBehaviour
{
	private MainMgr mainMgr;
	private Player player;
	private float scaleFrom=1f;
	private float scaleTo=1f;
	private int scaleTimer;
	private int scaleSteps;

	private void Awake()
	{
		mainMgr=FindObjectOfType<MainMgr>();
		player=FindObjectOfType<Player>();
	}

	public void SetStage(string floor_code,int distance)
	{
		foreach(Transform tr in base.transform) {
			Destroy(tr.gameObject);
		}
		mainMgr.base_title=floor_code+"-"+distance.ToString();
		DataTable dt=Tool.mainDB.ExecuteQuery("SELECT * FROM enemy_condition WHERE floor_code = @0 AND distance_from <= @1 AND distance_to >= @1",floor_code,distance);
		mainMgr.isEnemyNone=(dt.Rows.Count==0);
		// A spot with its own prefab gets the objects placed in it instead of a random enemy.
		GameObject prefabs=(GameObject)Resources.Load("Prefabs/Stage/"+mainMgr.base_title);
		if(prefabs) {
			GameObject obj=Instantiate(prefabs);
			List<Transform> placed=new List<Transform>();
			foreach(Transform tr in obj.transform) {
				placed.Add(tr);
			}
			foreach(Transform tr in placed) {
				tr.parent=base.transform;
				Enemy _enemy=tr.GetComponent<Enemy>();
				if(_enemy!=null) {
					_enemy.StartDisp();
				}
			}
			Destroy(obj);
			return;
		}
		List<DataRow> rows=new List<DataRow>();
		foreach(DataRow dr in dt.Rows) {
			if(Resources.Load("Prefabs/Enemy/"+(string)dr["enemy_code"])) {
				rows.Add(dr);
			}
		}
		if(rows.Count>0) {
			int ra=(int)(UnityEngine.Random.value*rows.Count);
			if(ra>=rows.Count) {
				ra=rows.Count-1;
			}
			PutEnemy((string)rows[ra]["enemy_code"]);
		}
	}

	/// <summary>
	/// Puts the enemy on the stage with the table's stats, as the summon spell does.
	/// </summary>
	private void PutEnemy(string enemy_code)
	{
		DataTable dt=Tool.mainDB.ExecuteQuery("SELECT * FROM enemy WHERE enemy_code = @0",enemy_code);
		foreach(DataRow dr in dt.Rows) {
			long temp_hp=Convert.ToInt64(dr["hp"]);
			long num=(long)(((double)temp_hp/10000d)*mainMgr.num_item[44]);
			GameObject go=Instantiate((GameObject)Resources.Load("Prefabs/Enemy/"+enemy_code));
			Enemy _enemy=go.GetComponent<Enemy>();
			_enemy.enemy_code=enemy_code;
			_enemy.enemyName=((string)dr["name_en"]);
			_enemy.enemyMessage=((string)dr["message_en"]);
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				_enemy.enemyName=((string)dr["name"]);
				_enemy.enemyMessage=((string)dr["message"]);
			}
			_enemy.level=Convert.ToInt64(dr["level"]);
			_enemy.hp_max=temp_hp;
			_enemy.hp=temp_hp-num;
			_enemy.str=Convert.ToInt64(dr["str"]);
			_enemy.def=Convert.ToInt64(dr["def"]);
			_enemy.speed=Convert.ToInt64(dr["speed"]);
			_enemy.luck=Convert.ToInt64(dr["luck"]);
			_enemy.exp=Convert.ToInt64(dr["exp"]);
			_enemy.item_id=(int)dr["item_id"];
			_enemy.item_drop_rate=(int)dr["item_drop_rate"];
			go.transform.localScale=new Vector3(2f,2f,1f);
			go.tag="Stage";
			go.transform.parent=base.transform;
			_enemy.StartDisp();
		}
	}

	/// <summary>
	/// Walks forward: to the spot's move_front where one is set, else to the floor's next spot.
	/// </summary>
	private void OnMouseDown()
	{
		if( (mainMgr.isActive==true) && (mainMgr.isBattle==false) && (player.isDead==false) ) {
			mainMgr.next_floor=mainMgr.floor_code+"-"+(mainMgr.distance+1).ToString();
			DataTable dt=Tool.mainDB.ExecuteQuery("SELECT * FROM event WHERE floor_code = @0 AND distance = @1",mainMgr.floor_code,mainMgr.distance);
			foreach(DataRow dr in dt.Rows) {
				if( (dr["move_front"]!=null) && ((string)dr["move_front"]!=string.Empty) && ((string)dr["move_front"]!="none") ) {
					mainMgr.next_floor=(string)dr["move_front"];
				}
			}
			Sound.PlaySe("se_move",21);
			mainMgr.Move("front");
		}
	}

	private void FixedUpdate()
	{
		if(scaleTimer<scaleSteps) {
			scaleTimer++;
			SetScale(scaleFrom+(scaleTo-scaleFrom)*scaleTimer/scaleSteps);
		}
	}

	private void StartScale(float from,float to,int n)
	{
		scaleFrom=from;
		scaleTo=to;
		scaleTimer=0;
		scaleSteps=n;
		SetScale(from);
	}

	private void SetScale(float s)
	{
		base.transform.localScale=new Vector3(s,s,1f);
	}

	// Moving forward the stage grows into the dark and comes back from small; moving back the other way.
	public void ScaleFrontStart(int n)
	{
		StartScale(1f,1.5f,n);
	}

	public void ScaleBackStart(int n)
	{
		StartScale(1f,0.5f,n);
	}

	public void ScaleFrontEnd(int n)
	{
		StartScale(0.5f,1f,n);
	}

	public void ScaleBackEnd(int n)
	{
		StartScale(1.5f,1f,n);
	}
}
