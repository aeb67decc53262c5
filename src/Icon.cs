/*
 * Fading sprite that starts at 0.6 alpha, loses 0.04 per physics tick and destroys itself after
 * about 15 ticks.
 */
using UnityEngine;

public class Icon : MonoBehaviour {
	private float alpha;
	private float diff=0.04f;
	private SpriteRenderer spRenderer;

	private void Start () {
		alpha=0.6f;
		spRenderer=this.GetComponent<SpriteRenderer>();
	}
	
	private void FixedUpdate () {
		alpha-=diff;
		if(alpha<=0) {
			Destroy(this.gameObject);
		}
		Color c=spRenderer.color;
		c.a=alpha;
		spRenderer.color=c;
	}
}
