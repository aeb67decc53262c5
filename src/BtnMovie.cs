/*
 * Button that shows its second sprite when the system language is Japanese and calls
 * mainMgr.ExecMAdstreasure when clicked.
 */
using UnityEngine;

public class BtnMovie : MonoBehaviour
{
	private MainMgr mainMgr;
	private Player player;
	public Sprite[] Spr=new Sprite[2];
	private Renderer _renderer;
	private SpriteRenderer _spriteRenderer;

	private void Start()
	{
		mainMgr=FindObjectOfType<MainMgr>();
		player=FindObjectOfType<Player>();
		_renderer=GetComponent<Renderer>();
		_spriteRenderer=base.gameObject.GetComponent<SpriteRenderer> ();
		if(Application.systemLanguage==SystemLanguage.Japanese) {
			_spriteRenderer.sprite=Spr[1];
		}
	}

	private void OnMouseDown() {
		mainMgr.ExecMAdstreasure();
	}
}
