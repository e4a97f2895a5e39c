using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	public Text timer;
	private float time;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Uses scaled deltaTime, so the clock stops when Time.timeScale is 0.
		time += Time.deltaTime;

		var minutes = time / 60; //Divide the time by sixty to get the minutes.
		var seconds = time % 60;//Use the euclidean division for the seconds.

		//update the label value
		string timeText = string.Format("{0:0}:{1:00}", Mathf.Floor(minutes), Mathf.Floor(seconds));
		timer.text = "Play time = " + timeText;
	}
}
