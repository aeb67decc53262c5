/*
 * Boss enemy that gets nearly unbeatable stats unless the player holds every listed weak item, and
 * for Enemy160 items 61 and 62 as well. It switches to boss music. When it finishes, Enemy160
 * starts a white fade, while other bosses restore the main music and set the rank and on_flag
 * flags.
 */
using UnityEngine;

public class EnemyBoss : Enemy
{
	public int rank_id;
	/// <summary>
	/// Entries of 99999 or more are skipped, so the default list leaves the boss beatable.
	/// </summary>
	public int[] weak_item_id=new int[]{ 99999 };
	public int[] on_flag=new int[1];

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		bool flag=true;
		foreach(int v in weak_item_id) {
			if(v<99999) {
				if(mainMgr.num_item[v]>0) {
					continue;
				}
				flag=false;
			}
		}
		if(enemy_code=="Enemy160") {
			if( (mainMgr.num_item[61]<=0) || (mainMgr.num_item[62]<=0) ) {
				flag=false;
			}
		}
		if(flag==false) {
			long temp_str=str;
			// Stats are scaled from the player's; when that would lower a stat, it is set to
			// mainMgr.max instead.
			str=player.def+(long)(player.hp_max*0.9);
			if(str<temp_str) {
				str=mainMgr.max;
			}
			long temp_def=def;
			def=player.str*2;
			if(def<temp_def) {
				def=mainMgr.max;
			}
			hp_max=mainMgr.max;
			hp=mainMgr.max;
			speed=player.speed;
		}
		if(mainMgr.bgmKind!="boss") {
			mainMgr.bgmKind="boss";
			Sound.PlayBgm("bgm_boss",true);
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	}

	public override void ExecDead ()
	{
		base.ExecDead ();
		Sound.StopBgm();
	}

	public override void EnemyFinish()
	{
		if(isClick==true) {
			if(enemy_code=="Enemy160") {
				mainMgr.StartAllWhiteFadeIn();
			} else {
				mainMgr.bgmKind="main";
				Sound.PlayBgm("bgm_main",true);
				if(rank_id>0) {
					mainMgr.flag[1]=rank_id;
				}
				foreach(int v in on_flag) {
					if(v>0) {
						mainMgr.flag[v]=1;
					}
				}
				mainMgr.SavePlayerPrefs();
			}
			mainMgr.isBattle=false;
		}
	}
}
