/*
 * Enemy combatant whose stats come either from the enemy table row named by specify_enemy_code in
 * Awake or from fields other code sets after spawning. StartDisp places it above the scene, and
 * FixedUpdate drops it into place, makes it clickable and shows the head-right enemy panel. After
 * that, FixedUpdate runs the hit shakes, the repeated attacks while the mouse is held and the
 * blinking death sequence. Attack rolls which side strikes and applies the damage, and CheckedDead
 * grants experience and item drops once hp reaches zero.
 */
using System;
using System.Data;
using UnityEngine;

public class Enemy : MonoBehaviour
{
	[NonSerialized]
	public long level=1;
	[NonSerialized]
	public long hp=1;
	[NonSerialized]
	public long str;
	[NonSerialized]
	public long def;
	[NonSerialized]
	public long speed;
	[NonSerialized]
	public long gold;
	[NonSerialized]
	public long exp;
	[NonSerialized]
	public long luck;
	[NonSerialized]
	public long hp_max=1;
	/// <summary>
	/// Set once by ExecDead; while true, FixedUpdate runs the death blink and Attack does nothing.
	/// </summary>
	protected bool isDead;
	/// <summary>
	/// Remaining physics ticks of the small (isDamage) and large (isClitical) shake, counted down
	/// in FixedUpdate.
	/// </summary>
	protected int isDamage;
	protected int isClitical;
	/// <summary>
	/// Rest position that the shakes offset from and that the sprite snaps back to.
	/// </summary>
	protected Vector3 position_org;
	protected float z;
	protected bool flipX;
	protected bool flipY;
	/// <summary>
	/// 0 means idle, 10 means sliding in after StartDisp, and 20 means settled.
	/// </summary>
	protected int status;
	[NonSerialized]
	public string enemyName=string.Empty;
	[NonSerialized]
	public string enemyMessage=string.Empty;
	protected int timer;
	protected int attackTimer;
	[NonSerialized]
	public string enemy_code=string.Empty;
	[NonSerialized]
	public bool isClick=true;
	[NonSerialized]
	public int item_id;
	[NonSerialized]
	public int item_drop_rate;
	public string specify_enemy_code=string.Empty;
	/// <summary>
	/// Set when a drop is handed to MainMgr.DropItem, which makes EnemyFinish leave isBattle set.
	/// </summary>
	[NonSerialized]
	public bool isDrop;
	protected Renderer _renderer;
	protected SpriteRenderer _spriteRenderer;
	protected MainMgr mainMgr;
	protected Player player;
	protected bool isAnimator=true;
	public string overEnemyName=string.Empty;
	public string overEnemyNameJ=string.Empty;
	public string overEnemyMessage=string.Empty;
	public string overEnemyMessageJ=string.Empty;

	/// <summary>
	/// Doubles single quotes so the value can sit inside a quoted SQL literal; null becomes empty.
	/// </summary>
	protected static string EscapeSql(string s)
	{
		if(s==null) {
			return string.Empty;
		}
		return s.Replace("'","''");
	}

	protected virtual void Awake()
	{
		status=0;
		mainMgr=FindObjectOfType<MainMgr>();
		player=FindObjectOfType<Player>();
		_renderer=GetComponent<Renderer>();
		_spriteRenderer=base.gameObject.GetComponent<SpriteRenderer> ();
		// Keeps the starting rotation and flips so the head-right panel can draw the enemy the
		// same way.
		z=base.transform.localEulerAngles.z;
		flipX=_spriteRenderer.flipX;
		flipY=_spriteRenderer.flipY;
		Animator _animator=base.gameObject.GetComponent<Animator>();
		if( (_animator==null) || (_animator.enabled==false) ) {
			isAnimator=false;
		}
		position_org=base.transform.position;
		// Stays false unless a table row matches below or the StartDisp slide-in finishes.
		isClick=false;
		if(specify_enemy_code!=string.Empty) {
			DataTable dt=Tool.mainDB.ExecuteQuery("SELECT * FROM enemy WHERE enemy_code = '"+EscapeSql(specify_enemy_code)+"'");
			foreach(DataRow dr in dt.Rows) {
				long temp_hp=Convert.ToInt64(dr["hp"]);
				// Cuts hp by num_item[44] hundredths of a percent: hp 5000 with a count of 100
				// loses 5000/10000*100 = 50, leaving 4950.
				long num=(long)(((double)temp_hp/10000d)*mainMgr.num_item[44]);
				temp_hp=temp_hp-num;
				enemy_code=((string)dr["enemy_code"]);
				enemyName=((string)dr["name_en"]);
				level=Convert.ToInt64(dr["level"]);
				hp_max=temp_hp;
				hp=temp_hp;
				str=Convert.ToInt64(dr["str"]);
				def=Convert.ToInt64(dr["def"]);
				speed=Convert.ToInt64(dr["speed"]);
				luck=Convert.ToInt64(dr["luck"]);
				exp=Convert.ToInt64(dr["exp"]);
				enemyMessage=((string)dr["message_en"]);
				item_id=((int)dr["item_id"]);
				item_drop_rate=((int)dr["item_drop_rate"]);
				if(Application.systemLanguage==SystemLanguage.Japanese) {
					enemyName=((string)dr["name"]);
					enemyMessage=((string)dr["message"]);
				}
				// Tagging and enabling clicks happen only when a row matched; if several rows
				// match, the last one wins.
				base.transform.tag="Stage";
				isClick=true;
			}
		}
		// The inspector overrides apply only when both the English and the Japanese strings are
		// set.
		if( (overEnemyName!=string.Empty) && (overEnemyNameJ!=string.Empty) ) {
			enemyName=overEnemyName;
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				enemyName=overEnemyNameJ;
			}
		}
		if( (overEnemyMessage!=string.Empty) && (overEnemyMessageJ!=string.Empty) ) {
			enemyMessage=overEnemyMessage;
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				enemyMessage=overEnemyMessageJ;
			}
		}
	}

	public virtual void SortingLayerChange(string n)
	{
		_renderer.sortingLayerName=n;
	}

	public virtual void ResetPositionOrg()
	{
		position_org=base.transform.position;
	}

	protected virtual void Start()
	{
		timer=0;
		attackTimer=0;
	}

	protected virtual void Update()
	{
		// Also starts death when other code, such as a spell, drops hp to zero.
		if( (isDead==false) && (hp<=0) ) {
			ExecDead();
		}
		// Holding Return calls OnMouseDown every frame, so Attack runs each frame and attackTimer
		// is reset to 1.
		if( (mainMgr.isActive==true) && (Input.GetKey(KeyCode.Return)==true) ) {
			OnMouseDown();
		}
	}

	public void StartDisp()
	{
		Debug.Log("StartDisp()");
		// Fixes the rest y at -0.88 and starts the enemy 5.2 higher, at 4.32, with the battle flag
		// set.
		status=10;
		mainMgr.isBattle=true;
		position_org.y=-0.88f;
		Vector3 ve=base.transform.position;
		ve.y=position_org.y+5.2f;
		base.transform.position=ve;
	}

	protected virtual void FixedUpdate()
	{
		if(status==10) {
			Vector3 ve=base.transform.position;
			// Falls 0.3 per tick, so it lands after 18 ticks (5.2 / 0.3 rounded up).
			ve.y-=0.3f;
			if(ve.y<=position_org.y) {
				ve.y=position_org.y;
				status=20;
				isClick=true;
				mainMgr.ShowHeadRightEnemy(enemy_code,enemyName,enemyMessage,hp,hp_max,0,0,z,flipX,flipY,isAnimator);
			}
			base.transform.position=ve;
		}
		if(isDead==true) {
			// The death sequence snaps to rest, toggles visibility every 3 ticks and at tick 27
			// finishes and destroys the object, giving 10 toggles.
			if(timer==0) {
				base.transform.position=position_org;
			}
			if(timer%3==0) {
				_renderer.enabled=!_renderer.enabled;
			}
			if(timer==27) {
				EnemyFinish();
				Destroy(base.gameObject);
			}
		} else {
			if(attackTimer>0) {
				attackTimer++;
				// While the mouse is held, attacks repeat every 16 - skill[4] ticks; with skill[4]
				// at 6, that is every 10th tick.
				if(attackTimer%(16-player.skill[4])==0) {
					Attack();
				}
			}
			if( (isDamage>0) || (isClitical>0) ) {
				// The critical counter is handled second, so its 0.15 magnitude wins when both
				// shakes are running.
				float mag=0;
				if(isDamage>0) {
					isDamage--;
					if(isDamage<=0) {
						base.transform.position=position_org;
					} else {
						mag=0.08f;
					}
				}
				if(isClitical>0) {
					isClitical--;
					if(isClitical<=0) {
						base.transform.position=position_org;
					} else {
						mag=0.15f;
					}
				}
				if(mag>0f) {
					Vector3 ve;
					ve.x=position_org.x;
					ve.y=position_org.y;
					ve.z=0;
					// Picks one of four directions to offset by mag; z is reset to 0.
					int ra=(int)(UnityEngine.Random.value*4);
					if(ra==0) {
						ve.y=position_org.y-mag;
					}
					if(ra==1) {
						ve.x=position_org.x-mag;
					}
					if(ra==2) {
						ve.x=position_org.x+mag;
					}
					if(ra==3) {
						ve.y=position_org.y+mag;
					}
					base.transform.position=ve;
				}
			}
		}
		timer++;
	}

	/// <summary>
	/// Runs at the end of the death blink; only a clickable enemy saves, and isBattle stays set
	/// while a dropped item is pending.
	/// </summary>
	public virtual void EnemyFinish()
	{
		if(isClick==true) {
			mainMgr.SavePlayerPrefs();
			if(isDrop==false) {
				mainMgr.isBattle=false;
			}
		}
	}

	public void SetDamage(int v)
	{
		isDamage=v;
	}

	public void SetClitical(int v)
	{
		isClitical=v;
	}

	/// <summary>
	/// Makes one attack at once, and attackTimer 1 starts the repeat count in FixedUpdate until
	/// OnMouseUp sets it to zero.
	/// </summary>
	private void OnMouseDown()
	{
		Attack();
		attackTimer=1;
	}

	private void OnMouseUp()
	{
		attackTimer=0;
	}

	private void Attack()
	{
		// Does nothing unless this enemy is targetable, both sides are alive and MainMgr is
		// active.
		if( (isClick==true) && (isDead==false) && (player.isDead==false) && (mainMgr.isActive==true) ) {
			long num;
			// Rolls in [0, player.speed + speed], and a result at or below player.speed means the
			// player hits; speeds 30 and 10 give the player about three hits in four.
			long spd=player.speed+speed;
			num=(long)(UnityEngine.Random.value*spd);
			if(num<=player.speed) {
				// Damage is strength plus a truncated 10% minus defense plus a truncated 10%: str
				// 50 and def 20 give 50 + 5 - 20 - 2 = 33.
				long dmg=player.str+(long)(player.str*0.1)-def-(long)(def*0.1);
				// Critical roll from 1 to player.luck; at or above the enemy's luck it adds
				// (num_item[41] + 50) percent, so 33 becomes 33 + 16 = 49 with a count of 0.
				num=(long)(UnityEngine.Random.value*player.luck)+1;
				if(num>=luck) {
					long es=(long)(((double)dmg/100d)*(mainMgr.num_item[41]+50));
					dmg+=es;
				}
				// Player hits never deal less than 1.
				if(dmg<=0) {
					if(dmg>=-hp_max) {
						dmg=1;
					} else {
						dmg=1;
					}
				}
				if(dmg>0) {
					string pre="Slash";
					// num still holds the critical roll, and it selects the heavier slash effect.
					if(num>=luck) {
						pre="SlashB";
					}
					GameObject obj=(GameObject)Resources.Load("Prefabs/Common/"+pre);
					if(obj!=null) {
						GameObject go=Instantiate(obj);
						go.transform.position=base.transform.position;
						go.transform.localScale=new Vector3(1.5f,1.5f,1f);
					}
				}
				hp-=dmg;
				// Passes the critical roll so CheckedDead can choose the big shake.
				CheckedDead(num);
			} else {
				// Enemy hits use the same formula; non-positive damage becomes 1, or 0 when it is
				// below -player.hp_max.
				long dmg=str+(long)(str*0.1)-player.def-(long)(player.def*0.1);
				if(dmg<=0) {
					if(dmg>=-player.hp_max) {
						dmg=1;
					} else {
						dmg=0;
					}
				}
				if(dmg>0) {
					player.SetDamage(3);
					GameObject obj=(GameObject)Resources.Load("Prefabs/Common/Slash");
					if(obj!=null) {
						GameObject go=Instantiate(obj);
						go.transform.position=player.transform.position;
					}
				}
				player.hp-=dmg;
				if(player.hp<=0) {
					player.ExecDead();
				} else {
					Sound.PlaySe("se_damage",6);
				}
				player.RefreshTextParams();
				mainMgr.ShowHeadRightEnemy(enemy_code,enemyName,enemyMessage,hp,hp_max,0,0,z,flipX,flipY,isAnimator);
			}
			// After either branch, a dead enemy also kills the copy in the head-right panel,
			// unless a drop is pending while auto-collection is on.
			if(hp<=0) {
				if( (isDrop==false) || (mainMgr.isAutoEnemyTreasure==false) ) {
					GameObject obj=GameObject.Find("HeadRightEnemy/Enemy");
					if(obj!=null) {
						Enemy _enemy=obj.GetComponent<Enemy>();
						_enemy.ExecDead();
					}
				}
			}
		} else {
			
		}
	}

	/// <summary>
	/// v is the critical roll, compared with luck to pick the shake on a surviving hit.
	/// </summary>
	public virtual void CheckedDead(long v)
	{
		if(hp<=0) {
			ExecDead();
			// Experience drops by the level gap when the player outranks the enemy, with a floor
			// of 1, then grows by num_item[43] percent: exp 20, gap 5 and count 50 give 15 + 7 =
			// 22.
			if(player.level>level) {
				exp-=(player.level-level);
				if(exp<1) {
					exp=1;
				}
			}
			long ex=(long)(exp/100d*(mainMgr.num_item[43]));
			exp+=ex;
			player.EnemyBuster(exp);
			Sound.PlaySe("se_attack_dead",2);
			mainMgr.ShowHeadRightEnemy(enemy_code,enemyName,enemyMessage,hp,hp_max,0,0,z,flipX,flipY,isAnimator);
			if(item_drop_rate>0) {
				// Drop roll from 0 to 9999 minus num_item[42], checked against item_drop_rate; a
				// rate of 500 with a count of 0 drops about 5% of the time.
				int ra=((int)(UnityEngine.Random.value*10000))-(int)mainMgr.num_item[42];
				if(ra<=item_drop_rate) {
					Debug.Log("ItemDrop!");
					DataTable dt=Tool.mainDB.ExecuteQuery("SELECT * FROM item WHERE item_id = "+item_id.ToString());
					foreach(DataRow dr in dt.Rows) {
						int max_qty=((int)dr["max_qty"]);
						// Drops only while the count is below max_qty; the item goes either to
						// MainMgr to show (setting isDrop) or straight into the inventory when
						// auto-collection is on. Only the first row is used.
						if(mainMgr.num_item[item_id]<max_qty) {
							if(mainMgr.isAutoEnemyTreasure==false) {
								isDrop=true;
								mainMgr.DropItem(item_id);
							} else {
								mainMgr.num_item[item_id]++;
								mainMgr.HeadRightItem(item_id);
								player.RefreshTextParams();
								mainMgr.SavePlayerPrefs();
							}
						}
						break;
					}
				}
			}
			mainMgr.SavePlayerPrefs();
		} else {
			// A critical gives a 7-tick big shake reported as kind 7; otherwise the enemy gets a
			// 3-tick shake and dmg 3 is reported.
			int kind=0;
			int dmg=0;
			if(v>=luck) {
				SetClitical(7);
				kind=7;
			} else {
				SetDamage(3);
				dmg=3;
			}
			Sound.PlaySe("se_attack",1);
			mainMgr.ShowHeadRightEnemy(enemy_code,enemyName,enemyMessage,hp,hp_max,dmg,kind,z,flipX,flipY,isAnimator);
		}	
	}

	/// <summary>
	/// Makes the enemy unclickable, which also makes EnemyFinish skip saving.
	/// </summary>
	public virtual void SetImitation()
	{
		isClick=false;
	}

	/// <summary>
	/// Runs only once: it resets timer so the death blink counts from 0, stops any shake and
	/// schedules the head-right panel to hide.
	/// </summary>
	public virtual void ExecDead()
	{
		if(isDead==true) {
			return;
		}
		hp=0;
		timer=0;
		isDead=true;
		isDamage=0;
		isClitical=0;
		mainMgr.SetTimerHeadRightHide(30);
	}

	public void SetFlipX(bool flag)
	{
		_spriteRenderer.flipX=flag;
	}

	public void SetFlipY(bool flag)
	{
		_spriteRenderer.flipY=flag;
	}

	public void DestroyAnimator()
	{
		Animator _animator=base.gameObject.GetComponent<Animator>();
		if( (_animator!=null) && (_animator.enabled==true) ) {
			Destroy(_animator);
		}
	}
}
