// Stand-in for the AdMob plug-in (a MonoBehaviour in the scene): there is no ad network here, so an
// interstitial shows nothing.
using UnityEngine;

public class AdMob : MonoBehaviour
{
	public void ShowInterstitial() { Debug.Log("AdMob: no ad network here"); }
}
