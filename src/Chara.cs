/*
 * Base for clickable things on the stage: Awake caches MainMgr, Player and the renderers, keeps
 * the sprite's z rotation and flips, notes whether an enabled Animator is present, and sets code
 * from the object's name. A mouse-down, while clicks are on, MainMgr is active and the player
 * lives, sends these to mainMgr.ShowHeadRightCommon and then runs ClickOther, which a subclass may
 * override.
 */
using System;
using UnityEngine;

/// <summary>
/// A thing on the stage that a tap shows in the right header; ClickOther is what the tap does besides.
/// </summary>
public class Chara : MonoBehaviour
{
	public string message=string.Empty;
	[NonSerialized]
	public string code=string.Empty;
	protected MainMgr mainMgr;
	protected Player player;
	protected Renderer _renderer;
	protected SpriteRenderer _spriteRenderer;
	protected float z;
	protected bool flipX;
	protected bool flipY;
	protected bool isAnimator=true;
	protected bool isClick;

	protected virtual void Awake()
	{
		mainMgr=FindObjectOfType<MainMgr>();
		player=FindObjectOfType<Player>();
		_renderer=GetComponent<Renderer>();
		_spriteRenderer=base.gameObject.GetComponent<SpriteRenderer> ();
		z=base.transform.localEulerAngles.z;
		// An object without a SpriteRenderer leaves _spriteRenderer null, and this line throws.
		flipX=_spriteRenderer.flipX;
		flipY=_spriteRenderer.flipY;
		Animator _animator=base.gameObject.GetComponent<Animator>();
		if( (_animator==null) || (_animator.enabled==false) ) {
			isAnimator=false;
		}
		isClick=true;
		// The name is used as it stands, so a copy made by Instantiate passes its "(Clone)" suffix
		// unless an override of SetCode changes it.
		SetCode(name);
	}

	/// <summary>
	/// The prefab path under "Prefabs/" that the header shows.
	/// </summary>
	public virtual void SetCode(string pcode)
	{
		code=pcode;
	}

	private void OnMouseDown()
	{
		if( (isClick==true) && (mainMgr.isActive==true) && (player.isDead==false) ) {
			mainMgr.ShowHeadRightCommon(code,name,message,z,flipX,flipY,isAnimator);
			ClickOther();
		}
	}

	protected virtual void ClickOther()
	{
	}

	public virtual void SetImitation()
	{
		isClick=false;
	}

	public virtual void SortingLayerChange(string n)
	{
		_renderer.sortingLayerName=n;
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
