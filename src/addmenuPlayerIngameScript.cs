/*
 * Drives one in-game add-player panel. Start resets the text fields and takes the next player id
 * from the shared count. AddDrinkerButton checks the name, raises the count, fills in a default
 * age and the gender, and hands this panel's object to the GameController. It then spawns a fresh
 * panel under Canvas and hides this one. takepicture subscribes to the camera, and OnImagePicked
 * unsubscribes before showing the photo or an error.
 */
using UnityEngine;
using UnityEngine.UI;

public class addmenuPlayerIngameScript : MonoBehaviour {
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
    public GameObject AddButton;
    public GameObject settingsButton;
    GameObject deckEditorButton;
    GameObject optionButton;    
	
	void Start () {
        AddButton.SetActive(true);
        // Reads the count before AddDrinkerButton raises it: a count of 2 gives this panel id 2,
        // and adding then makes the count 3.
        playerID = playerselectionscriptv2.playercount;
        playersNameTextField.text = string.Empty;
        ageField.text = string.Empty;
	}

    public void AddDrinkerButton()
    {       
        //Validation
        if(!skipValidation && validate())
        {
            return;//validation failed show error
        }
        if (skipValidation && playersNameTextField.text.Equals(string.Empty))
        {
            return;//validation failed
        }
        

        //Increase number of players
        playerselectionscriptv2.playercount++;
        // An empty age is written back as "0" before the panel is handed on.
        if(ageField.text.Equals(string.Empty))
        {
            ageField.text = "0";//default age
        }
        if (genderToggle.isOn)
        {
            isfemale = true;
        }
       
        GameObject.Find("GameController").GetComponent<GameController>().addplayer(this.gameObject);
        //Create new panel
        //Turn off add button and show new panel.        
        AddButton.SetActive(false);
        
        GameObject newPanel = Instantiate(playerpanelPrefab);
        newPanel.transform.SetParent(GameObject.Find("Canvas").transform, false);
        // The new panel is drawn behind the Canvas's later children.
        newPanel.transform.SetAsFirstSibling();
      
        this.gameObject.SetActive(false);       
    }

    bool validate()
    {
        //Name must be filled out
        if(playersNameTextField.text.Equals(string.Empty))
        {
            AndroidMessage.Create("Error", "Please provide the player name");
            return true;
        }
        return false;
    }

    public void takepicture()
    {
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
        SA_Singleton<AndroidCamera>.Instance.GetImageFromCamera();
    }

    private void OnImagePicked(AndroidImagePickResult result)
    {
        // Unsubscribing first means each pick is handled once, and repeated takepicture calls
        // don't stack handlers.
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePicked;
        if (result.IsSucceeded)
        {
            playerPhoto.GetComponent<RawImage>().texture = result.Image;
            Destroy(playerPhotoIcon);
        }
        else
        {
            AN_PoupsProxy.showMessage("Error", "Something went wrong picking the image");
        }
    }
    public void rotatePicture()
    {
        playerPhoto.transform.Rotate(new Vector3(0, 0, 90));
    }
    
}
