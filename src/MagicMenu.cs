/*
 * Base for a spell button with a cooldown. Clicking while it is ready, MainMgr is active and the
 * player is alive calls the subclass Action. Action calls goNotActive to start a countdown of
 * spanSecond seconds, shown in TextTicks. Update restores the ready state when the wall-clock
 * target passes; id 0 means ready and 1 means cooling down, and it indexes Spr.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MagicMenu : MonoBehaviour
{
	protected MainMgr mainMgr;
	protected Player player;
	protected Stage stage;
	protected long targetTicks;
	protected int id;
	protected long spanTicks;
	public Text TextTicks;
	protected Renderer _renderer;
	protected SpriteRenderer _spriteRenderer;
	public Sprite[] Spr=new Sprite[2];
	public long spanSecond=5;
	/// <summary>
	/// Inspector value captured in Awake, so subclasses can recompute spanSecond from it before
	/// each cooldown.
	/// </summary>
	protected long spanSecondOrg=5;

	protected static string EscapeSql(string s)
	{
		if(s==null) {
			return string.Empty;
		}
		return s.Replace("'","''");
	}

	private void Awake()
	{
		mainMgr=FindObjectOfType<MainMgr>();
		player=FindObjectOfType<Player>();
		stage=FindObjectOfType<Stage>();
		_renderer=GetComponent<Renderer>();
		_spriteRenderer=base.gameObject.GetComponent<SpriteRenderer> ();
		spanSecondOrg=spanSecond;
	}

	private void Start()
	{
		setSpanTicks();
		SetSprite();
		goActive();
	}

	protected virtual void setSpanTicks()
	{
		spanTicks=TimeSpan.TicksPerSecond*spanSecond;
	}

	private void Update()
	{
		if(id==1) {
			long nowTicks=DateTime.Now.Ticks;
			long restTicks=targetTicks-nowTicks;
			// Integer division, so with 4.3 s left the display shows 4 + 1 = 5.
			double restSec=restTicks/TimeSpan.TicksPerSecond;
			TextTicks.text=(restSec+1).ToString();
			if(restTicks<=0) {
				goActive();
			}
		}
	}

	protected void goActive()
	{
		id=0;
		SetSprite();
		TextTicks.text=string.Empty;
	}

	protected void goNotActive()
	{
		id=1;
		setSpanTicks();
		// The span is recomputed for each cooldown, so current item counts apply.
		targetTicks=DateTime.Now.Ticks+spanTicks;
		SetSprite();
	}

	protected void SetSprite()
	{
		_spriteRenderer.sprite=Spr[id];
	}

	void OnMouseDown()
	{
		if( (id==0) && (mainMgr.isActive==true) && (player.isDead==false) ) {
			Action();
		}
	}

	protected virtual void Action()
	{
	}
}
