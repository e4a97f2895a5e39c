/*
 * Drives one player-entry panel in the main menu: name, age, gender toggle and an optional camera
 * photo. Confirming a panel registers it with playerselectionscriptv2, raises the shared static
 * player count, hides the panel and spawns a fresh one for the next player, so panels are filled
 * one after another. Each panel takes its ID from that count when it starts. Its options buttons
 * call into menuscript on the menucontroller object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPlayerScript : MonoBehaviour {

	public int playerID;
	public static int MenuNumber;
	bool skipValidation;

	public RawImage playerPhoto;
	public Image playerPhotoIcon;
    public InputField playersNameTextField;
    public InputField ageField;
    public Toggle genderToggle;
	public bool isfemale;

	public GameObject playerpanelPrefab;
	public GameObject LevelSelectPanelPrefab;
	public GameObject AddButton;
	public GameObject settingsButton;

	GameObject deckEditorButton;
	GameObject optionButton;

	// Use this for initialization
	public void Start () {
		AddButton.SetActive (true);
		// playercount only rises when a panel is confirmed, so a panel created after n
		// confirmations gets ID n.
		playerID = playerselectionscriptv2.playercount;
		GameObject.Find ("progressionbar").GetComponent<ProgresBarScript> ().CreateNewProgressButton (gameObject, playerID);
		playersNameTextField.text = string.Empty;
		ageField.text = string.Empty;

		assignPrefabButtons ();
    }

	public void assignPrefabButtons() {

		deckEditorButton = gameObject.transform.Find ("optionsPanel/DeckEditorButton").gameObject;
		deckEditorButton.GetComponent<Button> ().onClick.AddListener(delegate {
			GameObject.Find("menucontroller").GetComponent<menuscript>().openDecksEditor();
		});

		optionButton = gameObject.transform.Find ("optionsPanel/SettingsButton").gameObject;
		optionButton.GetComponent<Button> ().onClick.AddListener(delegate {
			GameObject.Find("menucontroller").GetComponent<menuscript>().extramenuopen();
		});
	}

	public void AddDrinkerButton()
	{

		// validate returns true when the name is empty and shows an error, so a normal confirm
		// stops here without a name.
		if(skipValidation != true && validate())
		{
				return;
		}

		// On the level-select path no error is shown, and a panel without a name is simply not
		// added as a player.
		if(skipValidation && playersNameTextField.text.Equals(string.Empty))
		{
			return;
		}



		playerselectionscriptv2.playercount++;
				
		// Empty age becomes "0", the default age that start2017 also gives a non-numeric one.
		if (ageField.text.Equals (string.Empty)) {
			ageField.text = "0";
		}
		if (genderToggle.isOn) {
			isfemale = true;
		}
		GameObject.Find ("menucontroller").GetComponent<playerselectionscriptv2> ().addMenuItemsTolist (this.gameObject);
		// The add button is hidden and this panel is deactivated. The new panel is put first among
		// the Canvas children, so it draws beneath the existing siblings.
		AddButton.SetActive (false);
		GameObject newPanel =Instantiate<GameObject>(playerpanelPrefab);
		newPanel.transform.SetParent (GameObject.Find ("Canvas").transform, false);
		newPanel.transform.SetAsFirstSibling ();
		this.gameObject.SetActive (false);
	}

   private bool validate()
   {
		if(playersNameTextField.text.Equals(string.Empty))
		{
            AndroidMessage.Create("Error", "Please provide the player name");
            return true;
        }
        return false;
    }

    public void takepicture()
    {
        // The handler is subscribed for each request and removed in OnImagePicked, so each camera
        // request is answered once, to the panel that made it.
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
        SA_Singleton<AndroidCamera>.Instance.GetImageFromCamera();
    }

    void OnImagePicked(AndroidImagePickResult _result)
    {
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePicked;

        if (_result.IsSucceeded)
        {
            playerPhoto.GetComponent<RawImage>().texture = _result.Image;
            // Destroy on the Image removes only that component, the placeholder icon, not its
            // GameObject.
            Destroy(playerPhotoIcon);
        }
        else
        {
            AN_PoupsProxy.showMessage("Error", "Something went wrong picking the image");
        }
    }

	public void rotatePicture()
	{
		// Each call turns the photo 90 degrees about z, so four calls bring it back to where it
		// started.
		playerPhoto.transform.Rotate (new Vector3(0,0,90));
		
	}

	public void OpenLevelSelectPanel()
	{
		// This is set before AddDrinkerButton so that a named panel is added without the
		// empty-name error popup.
		skipValidation = true;
		AddDrinkerButton();
		GameObject[] menuplayers = GameObject.FindGameObjectsWithTag ("MainMenuPlayer");

		foreach (GameObject menuplayer in menuplayers) {
			menuplayer.SetActive(false);
		}


		// Transform.Find also finds the panel when it has been hidden.
		Transform levelSelectionPanel = GameObject.Find ("Canvas").transform.Find ("levelSelectionPanel");
		if (levelSelectionPanel) {
			
			levelSelectionPanel.gameObject.SetActive (true);
		}else {
			GameObject newPanel =Instantiate<GameObject>(LevelSelectPanelPrefab);
			newPanel.name = "levelSelectionPanel";
			newPanel.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			newPanel.transform.SetAsFirstSibling ();
		}
	}
}
