/*
 * Sets boughtIapNoCommercials at start when the PlayerPrefs key BoughtNoCommercials holds 1, the
 * key Purchaser writes.
 */
using UnityEngine;

public class IapScript : MonoBehaviour
{

	public bool boughtIapNoCommercials;
	
	private void Start () {
		if (PlayerPrefs.GetInt("BoughtNoCommercials") == 1){
			boughtIapNoCommercials = true;
		}
	}

	private void Update () {
		
	}
}
