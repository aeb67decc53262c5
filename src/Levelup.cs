/*
 * Rises 0.02 per physics tick and destroys itself once y reaches 5.
 */
using UnityEngine;

public class Levelup : MonoBehaviour {
	private void Start () {
	
	}
	
	private void FixedUpdate () {
		Vector3 ve=base.transform.position;
		ve.y+=0.02f;
		base.transform.position=ve;
		if(ve.y>=5) {
			Destroy(this.gameObject);
		}
	}
}
