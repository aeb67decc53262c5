/*
 * Full-screen black fade: Start makes the sprite clear, and FadeIn centres it and restarts from
 * clear. Each fixed step then adds alpha until it reaches 1, and mainMgr.EndAllBlackFadeIn is
 * called once.
 */
using UnityEngine;

public class AllBlack : MonoBehaviour {

	int timer;
	int state;

	SpriteRenderer spRenderer;
	float alpha;
	MainMgr mainMgr;
	// Use this for initialization
	void Start () {
		mainMgr=FindObjectOfType<MainMgr>();

		timer=0;
		state=0;
		spRenderer=GetComponent<SpriteRenderer>();
		
		alpha=0;
		Color color=spRenderer.color;
		color.a=alpha;
		spRenderer.color=color;
		
	}
		
	// Update is called once per frame
	void Update () {

	}

	void FixedUpdate () {
		if(state==100){
			// At 0.008 a step, alpha reaches 1 after about 125 fixed steps.
			alpha=alpha+0.008f;
			Color color=spRenderer.color;
			color.a=alpha;
			spRenderer.color=color;
			if(alpha>=1){
				state=0;

				mainMgr.EndAllBlackFadeIn();
			}
		}
		timer++;
	}

	public void FadeIn(){
		timer=0;
		state=100;
		alpha=0;
		Color color=spRenderer.color;
		color.a=alpha;
		spRenderer.color=color;
		transform.position=new Vector3(0,0,0);
	}
}
