using UnityEngine;

/// <summary>
/// Black fade of a move: FadeIn and FadeInSlow end in mainMgr.EndBlackFadeIn, FadeOut in
/// mainMgr.EndBlackFadeOut, each once per fade.
/// </summary>
public class Black : MonoBehaviour {

	int state;
	float diff;

	SpriteRenderer spRenderer;
	float alpha;
	MainMgr mainMgr;

	void Start () {
		mainMgr=FindObjectOfType<MainMgr>();
		spRenderer=GetComponent<SpriteRenderer>();
		SetAlpha(0);
	}

	void FixedUpdate () {
		if(state==100){
			// 0.1 a step takes about 10 fixed steps, 0.04 about 25.
			SetAlpha(alpha+diff);
			if(alpha>=1){
				state=0;
				mainMgr.EndBlackFadeIn();
			}
		} else if(state==200){
			SetAlpha(alpha-0.1f);
			if(alpha<=0){
				state=0;
				mainMgr.EndBlackFadeOut();
			}
		}
	}

	void SetAlpha(float a){
		alpha=a;
		Color color=spRenderer.color;
		color.a=alpha;
		spRenderer.color=color;
	}

	public void FadeIn(){
		diff=0.1f;
		state=100;
		SetAlpha(0);
	}

	public void FadeInSlow(){
		diff=0.04f;
		state=100;
		SetAlpha(0);
	}

	public void FadeOut(){
		state=200;
		SetAlpha(1);
	}
}
