using System;
using UnityEngine;

/// <summary>
/// The player: level, stats and skills; each stat is its base raised by the crystals from ascension.
/// </summary>
public class Player : MonoBehaviour
{
	[NonSerialized]
	public long level=1;
	/// <summary>
	/// What the next level still needs.
	/// </summary>
	[NonSerialized]
	public long exp=10;
	[NonSerialized]
	public long hp=10;
	[NonSerialized]
	public long hp_max=10;
	[NonSerialized]
	public long hp_max_base=10;
	[NonSerialized]
	public long str=5;
	[NonSerialized]
	public long str_base=5;
	[NonSerialized]
	public long def=5;
	[NonSerialized]
	public long def_base=5;
	[NonSerialized]
	public long speed=5;
	[NonSerialized]
	public long speed_base=5;
	[NonSerialized]
	public long luck=5;
	[NonSerialized]
	public long luck_base=5;
	[NonSerialized]
	public long crystal;
	[NonSerialized]
	public long reborn_num;
	[NonSerialized]
	public int[] skill=new int[5];
	[NonSerialized]
	public bool isDead;
	protected int isDamage;
	protected Vector3 position_org;
	protected Renderer _renderer;
	protected MainMgr mainMgr;

	private void Awake()
	{
		mainMgr=FindObjectOfType<MainMgr>();
		_renderer=GetComponent<Renderer>();
		position_org=base.transform.position;
	}

	private void FixedUpdate()
	{
		// Shakes as an enemy does when it is hit.
		if(isDamage>0) {
			isDamage--;
			Vector3 ve=position_org;
			if(isDamage>0) {
				int ra=(int)(UnityEngine.Random.value*4);
				if(ra==0) {
					ve.y=position_org.y-0.08f;
				}
				if(ra==1) {
					ve.x=position_org.x-0.08f;
				}
				if(ra==2) {
					ve.x=position_org.x+0.08f;
				}
				if(ra==3) {
					ve.y=position_org.y+0.08f;
				}
			}
			base.transform.position=ve;
		}
	}

	/// <summary>
	/// A tenth of the base for each crystal is added, up to Tool.max.
	/// </summary>
	private long CalcParam(long v)
	{
		double d=v+((double)v/10d)*crystal;
		if(d>=Tool.max) {
			return Tool.max;
		}
		return (long)d;
	}

	public void RefreshTextParams()
	{
		hp_max=CalcParam(hp_max_base);
		str=CalcParam(str_base);
		def=CalcParam(def_base);
		speed=CalcParam(speed_base);
		luck=CalcParam(luck_base);
		if(hp>hp_max) {
			hp=hp_max;
		}
		mainMgr.RefreshHeadLeft();
	}

	/// <summary>
	/// Each level needs level x 10 more exp than the last; a level up refills hp.
	/// </summary>
	public void EnemyBuster(long e)
	{
		bool isLevelup=false;
		exp-=e;
		while(exp<=0) {
			level++;
			hp_max_base+=2;
			str_base++;
			def_base++;
			speed_base++;
			luck_base++;
			exp+=level*10;
			isLevelup=true;
		}
		if(isLevelup==true) {
			GameObject obj=(GameObject)Resources.Load("Prefabs/Common/Levelup");
			if(obj!=null) {
				GameObject go=Instantiate(obj);
				go.transform.position=base.transform.position;
			}
			Sound.PlaySe("se_levelup",5);
			hp=CalcParam(hp_max_base);
		}
		RefreshTextParams();
	}

	public void AddHp(long v)
	{
		hp+=v;
		if(hp>hp_max) {
			hp=hp_max;
		}
		RefreshTextParams();
	}

	public void SetDamage(int v)
	{
		isDamage=v;
	}

	/// <summary>
	/// Runs once: back to the floor's first spot, where MainMgr revives the player.
	/// </summary>
	public void ExecDead()
	{
		if(isDead==true) {
			return;
		}
		isDead=true;
		hp=0;
		rendererEnable(false);
		Sound.PlaySe("se_damage_dead",7);
		mainMgr.isForcedMoveFade=true;
		mainMgr.MoveSlow3();
	}

	public void rendererEnable(bool flag)
	{
		_renderer.enabled=flag;
	}

	public long CalcGetCrystal()
	{
		return level/100;
	}

	/// <summary>
	/// Ascension: crystals for the level, back to a new player's level and stats; items and skills stay.
	/// </summary>
	public void ExecReborn()
	{
		crystal+=CalcGetCrystal();
		if(crystal>Tool.max) {
			crystal=Tool.max;
		}
		reborn_num++;
		level=1;
		exp=10;
		hp_max_base=10;
		str_base=5;
		def_base=5;
		speed_base=5;
		luck_base=5;
		hp=CalcParam(hp_max_base);
		RefreshTextParams();
	}
}
