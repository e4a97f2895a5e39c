/*
 * Main-menu controller. It opens and closes the menu's panels and keeps the top one in
 * activatePanelName, so that holding the Android back key can close it. It also switches language,
 * shows the EULA until it is accepted, and sizes the deck editor's scroll content.
 * MenuPlayerScript buttons call openDecksEditor and extramenuopen through the menucontroller
 * object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class menuscript : MonoBehaviour {

    public Toggle cardsonlytoggle;
    public Toggle Nederlands;
    public GameObject playerpanel;
    public GameObject extraPanel;
    public GameObject exitpanel;
    public GameObject IAPPanel;
    public GameObject Mailpanel;
    public GameObject DeckEditor;
    public RectTransform rt;

    public GameObject eulapanel;
    public GameObject noCommercialIapPanel;

    public LanguageManager lg;
    public Dropdown languagedropdown;

    public string activatePanelName;
    private float buttonPressedTimer = 0f;
    public float timeToClose = 1f;

	// Use this for initialization
	void Start () {
        activatePanelName = "MainMenu";

        // GetInt returns 0 when the key is missing, so the EULA panel shows on first run and after
        // resetPP, until acceptEula stores 1.
        int readTheEula = PlayerPrefs.GetInt("readTheUEULA");

		if (readTheEula <= 0) {
			eulapanel.SetActive (true);
		}
		GameObject tempMc = GameObject.Find ("menucontroller");
		// lg is taken from menucontroller at start, which replaces any value set in the inspector.
		lg = tempMc.GetComponent<LanguageManager> ();

    }

    private void Update()
    {
        //if back button is pressed on Android
        if (Input.GetKey(KeyCode.Escape))
        {
            buttonPressedTimer += Time.deltaTime;
            // Escape must be held for timeToClose seconds. The IAP and extra-menu handlers reset
            // the timer, so another full hold is needed after them. The main-menu case does not
            // reset it, so activatepanel runs every frame while the key stays down.
            if (buttonPressedTimer >= timeToClose)
            {
                switch (activatePanelName)
                {
                    case "MainMenu":
                        activatepanel();
                        break;
                    case "IapPanel":
                        disableIAPPanel();
                        break;
                    case "extraMenu":
                        extramenuclose();
                        break;
                    default:
                        break;
                }
            }
            
        }
        else
        {
            resettimer();
        }
    }

    public void resettimer()
    {
        buttonPressedTimer = 0f;
    }

    public void languageischanged()
    {
        // Dropdown index 1 maps to English and 2 to Dutch; any other index, including 0, maps to
        // English.
        switch(languagedropdown.value)
        {
            case 1:
                lg.sublanguage = "English";
                break;
            case 2:
                lg.sublanguage = "Dutch";
                break;
            default:
                lg.sublanguage = "English";
                break;
        }
        // This is called before the loop, so the manager already holds the new sublanguage when
        // each component changes. FindObjectsOfType returns only active objects, so inactive texts
        // are not updated here.
        lg.changelanguage();

        Languagecomponent[] texts = FindObjectsOfType(typeof(Languagecomponent)) as Languagecomponent[];
        foreach (Languagecomponent te in texts)
        {
            te.changelanguage();
        }
    }

    public void activateIAPpanel()
    {
        activatePanelName = "IapPanel";
        IAPPanel.SetActive(true);
        // The no-commercials offer is hidden once it has been bought.
        if (GameObject.Find("menucontroller").GetComponent<IapScript>().boughtIapNoCommercials)
        {
            noCommercialIapPanel.SetActive(false);
        }
    }

    public void disableIAPPanel()
    {
        activatePanelName = "MainMenu";
        IAPPanel.SetActive(false);
        resettimer();
    }

    public void activatepanel()
    {
        exitpanel.SetActive(true);
    }

    public void extramenuopen()
    {
        extraPanel.SetActive(true);
        activatePanelName = "extraMenu";
    }

    public void extramenuclose()
    {
        extraPanel.SetActive(false);
        activatePanelName = "MainMenu";
        resettimer();
    }

    public void exitgame()
    {
        Application.Quit();
    }

    public void noExit()
    {
        exitpanel.SetActive(false);
    }

    public void Openmailpanel()
    {
        Mailpanel.SetActive(true);
    }

    public void Closemailpanel()
    {
        Mailpanel.SetActive(false);
    }

    public void openDecksEditor()
    {
        DeckEditor.SetActive(true);
        // DeckEditor is activated first because GameObject.Find only returns active objects.
        GameObject deckEditor = GameObject.Find("DeckEditor");
        CardEditor cardEditor = deckEditor.GetComponent<CardEditor>();
        cardEditor.LoadAllCustomCards();
        rescaleViewPort();
        
    }

    public void closeDecksEditor()
    {
        DeckEditor.SetActive(false);
    }

    /// <summary>
    /// Lays out three items per row, each row as tall as the viewport. kids/3 is integer
    /// division, so the remainder check adds the partial row. Example: 7
    /// children give 2 full rows plus 1 partial, so the height is 3 × viewport height.
    /// </summary>
    public void rescaleViewPort()
    {
        float height = rt.rect.height;
        int kids = rt.childCount;
        int n = kids / 3;
        int div = kids % 3;
        if (div > 0)
        {
            n++;
        }
        // The width stays as it is; only the height grows to n viewport-high rows.
        rt.sizeDelta = new Vector2(rt.rect.width, height * n);

    }

	public void acceptEula()
	{
		PlayerPrefs.SetInt("readTheUEULA", 1);
		eulapanel.SetActive(false);
	}

	public void resetPP() 
	{
		// This clears every key, including the EULA flag, so the EULA panel returns on the next
		// Start.
		PlayerPrefs.DeleteAll ();
	}

	public void castToPcLink() {
		Application.OpenURL ("http://www.guidingtech.com/36734/mirror-android-display-pc-tv/");
	}

}
