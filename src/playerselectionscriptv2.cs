/*
 * Collects confirmed player panels from the main menu. In start2017 it turns each one into an
 * in-game player panel and reads the round limit. It then shows an ad unless the no-commercials
 * purchase was made, swaps the menu canvas for the game canvas and starts the GameController.
 * MenuPlayerScript feeds it through addMenuItemsTolist and the static playercount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class playerselectionscriptv2 : MonoBehaviour {

	public static playerselectionscriptv2 playersinfo;

	public InputField nameField;
	public string nametext;
	public Toggle maleToggle;
	
	public GameObject PlayerButtonPrefab;
	public Transform playerButtonPrefabParent;

	public GameObject playerPanelInGame;
	public GameObject playerPanelInGamePlaceHolder;

	public int gamelevel;

	public Toggle roundToggle;
	public InputField roundinput;
	public int roundamount;

	public List<GameObject> playerObjects = new List<GameObject>();
	public static List<string> playernames = new List<string>();
	public static int playercount = 0;
	public int counter = 1;
	public static int Playeramount;
	public GameObject startbutton;

	public GameObject mainGameCanvas;
	public GameObject mainMenuCanvas;

	// is a list for drinkers containing all played
	// drinkers savinginfo
	public List<GameObject> MenuList = new List<GameObject>();


	// Use this for initialization
	void Start () {

        // playernames is static, so it keeps its contents across scene loads unless it is cleared
        // here. playercount is not reset in this method.
        playerObjects.Clear();
        playernames.Clear();
        UnityEngine.Application.targetFrameRate = 30;
    }

	public void addMenuItemsTolist(GameObject playerPanel)
	{
		// The order of these calls sets the order in which start2017 creates the in-game panels.
		MenuList.Add(playerPanel);
	}

	public void start2017()
	{
        Handheld.StartActivityIndicator();
		foreach(GameObject menuPlayer in MenuList)
		{
			// Each in-game panel is parented to the placeholder without keeping its world
			// position, so it takes the placeholder's layout.
			GameObject inGamePanel = Instantiate(playerPanelInGame);
			inGamePanel.transform.SetParent (playerPanelInGamePlaceHolder.transform, false);

			string playernametemp = menuPlayer.GetComponent<MenuPlayerScript>().playersNameTextField.text;
			// Non-numeric text counts as 0, the default age that AddDrinkerButton gives an empty one.
			int ageTemp;
			int.TryParse(menuPlayer.GetComponent<MenuPlayerScript>().ageField.text, out ageTemp);
			bool femaleTemp = menuPlayer.GetComponent<MenuPlayerScript>().isfemale;

			// A player without a photo gets the texture of the "zwervercrust" RawImage in the
			// scene.
			if (menuPlayer.GetComponent<MenuPlayerScript>().playerPhoto.texture == null) {
				inGamePanel.GetComponent<Player>().playerPhoto.texture = GameObject.Find ("zwervercrust").GetComponent<RawImage> ().texture;
			} else {
				inGamePanel.GetComponent<Player>().playerPhoto.texture = menuPlayer.GetComponent<MenuPlayerScript>().playerPhoto.texture;
			}

			inGamePanel.GetComponent<Player>().playerName = playernametemp;
			inGamePanel.GetComponent<Player>().age = ageTemp;
			inGamePanel.GetComponent<Player>().female = femaleTemp;
		}

		Playeramount = MenuList.Count;
		// Rounds off, or no number typed, leaves 0: unlimited rounds.
		roundamount = 0;
		if (roundToggle.isOn) int.TryParse(roundinput.text, out roundamount);

		// The ad only shows when the no-commercials purchase flag is false.
		if (!GameObject.Find ("menucontroller").GetComponent<IapScript> ().boughtIapNoCommercials)
		{
			GameObject.Find ("menucontroller").GetComponent<Commercialscript> ().ShowAd (string.Empty);
		}

		mainMenuCanvas.SetActive (false);
		mainGameCanvas.SetActive (true);

		GameController gScript = GameObject.Find ("GameController").GetComponent<GameController> ();
		// The deck id is set from gamelevel before startgame runs.
		gScript.setDeckId (gamelevel);
		gScript.startgame ();
    }
}
