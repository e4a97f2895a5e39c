/*
 * Counts both timers down each frame, showing the disclaimer panel after one second and loading
 * the main_menu scene after three with the default values. Pressing Escape quits at any time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class splashscreen : MonoBehaviour {

	public GameObject DisclaimerPanel;

	public float TimeToNewScene = 3f;
	public float TimeToSHowDisclaimer = 1f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		TimeToNewScene -= Time.deltaTime;
		TimeToSHowDisclaimer -= Time.deltaTime;

		if (TimeToSHowDisclaimer < 0) {
			DisclaimerPanel.SetActive (true);
		}

		if (TimeToNewScene < 0) {
			SceneManager.LoadScene ("main_menu");
		}

		if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
	}

}
