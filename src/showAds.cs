/*
 * Holds two inspector settings: an ads flag and a time defaulting to 120.
 */
using UnityEngine;

public class showAds : MonoBehaviour {
	public bool revmobAds = true;
	public float timeToShowAds = 120f;
}
