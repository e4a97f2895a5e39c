/*
 * Runs a turn-based card game. startgame gathers the tagged in-game player panels, builds the deck
 * through the GameDeckComposer on this object and calls next, which shows the current player's
 * panel. Shaker then draws a random card, shows it, gives any status or secret mission to that
 * player, removes the card and advances playerturn. Once playerturn reaches Playeramount,
 * NextRound starts the next round or ends the game. playerPanels, playerturn, roundcounter and the
 * composer's card list are shared by all these steps, and setDeckId must run before Start so the
 * right deck is loaded.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameController : MonoBehaviour
{
    public int commercialRoundShowCounter = 0;
    public int playerturn;
    private int i = 2;
    public Text playernametext;
    public int drinkcounter = 0;
    /// <summary>
    /// Read once in Start to load that deck's custom cards, so setDeckId has to be called before
    /// this component's Start runs.
    /// </summary>
    public int deckID;
    [HideInInspector]
    private string explanation;

    [HideInInspector]
    public GameObject selectedCard;
    public GameObject Playerphoto;
    public Text Pros;
    public Text Cons;
    public int Amount;
    public string con;
    public string pro;
    public Text cardHeaderText;
    public Text cardBodyText;
    public UnityEngine.UI.Image iconImage;
    public UnityEngine.UI.Image cardbody;
    public UnityEngine.UI.Image cardpicture;
    public Text roundcounterGO;
    public GameObject RulesPanel;
    public GameObject Startgamebutton;
    public GameObject GameOverPanel;
    public GameObject cardpanel;
    public string playerthumbname;
    public GameObject addplayerpanel;
    public Button camerabutton;
    public UnityEngine.UI.InputField playernameInput;
    public GameObject camerapanel;
    public GameObject takepictureButton;
    public Texture2D wct;
    public RawImage raw;
    
    public GameObject playerplaceholder;

    public GameObject PlayerPrefab;
    public Button nextplayerbutton;

    public bool limitedrounds = true;
    public int roundcounter = 0;
    public Text roundtext;
    public GameObject unlocker;
    public GameObject DrinkCounterPanel;

    private GameDeckComposer gameDeckComposer;
    private List<GameObject> menuList = new List<GameObject>();
    public GameObject smPanel;
    public GameObject supportPanel;
    public List<GameObject> playerPanels = new List<GameObject>();
    bool halfgamecheckerhasShowed = false;

    public Text showerUItext;


    private Sprite CardGreen;
    private Sprite CardBlue;
    private Sprite CardYellow;
    private Sprite CardRed;
    private Sprite CardExtreme;
    /// <summary>
    /// Round number at which halfGameChecker shows the support panel; computed in startgame.
    /// </summary>
    private int midgamecommercialcounter;
    public AudioSource beastmode;
    public GameObject addPlayerIngamePrefab;
    public GameObject playerPanelInGame;
    public Transform playerPanelInGamePlaceHolder;

    public void setDeckId(int deckid) {

        this.deckID = deckid;
    }

    void Awake() {
        this.gameDeckComposer = gameObject.GetComponent<GameDeckComposer>();
        

    }

    void Start() {

        CardGreen = Resources.Load<Sprite>("GreenNew");
        CardBlue = Resources.Load<Sprite>("BlueNew");
        CardYellow = Resources.Load<Sprite>("YellowNew");
        CardRed = Resources.Load<Sprite>("RedNew");
        CardExtreme = Resources.Load<Sprite>("Extreme");

            gameDeckComposer.getCardsFromDeck(this.deckID);

            Handheld.StopActivityIndicator();
    }

    /// <summary>
    /// More than four players gives 5, otherwise 8; for example, 6 players gives 5 and 4 players
    /// gives 8.
    /// </summary>
    public void AftherHowManyRoundsCommercial() {
        if (playerselectionscriptv2.Playeramount > 4) {
            commercialRoundShowCounter = 5;
        }
        else {
            commercialRoundShowCounter = 8;
        }
    }
    public void startgame() {
        AftherHowManyRoundsCommercial();
        roundcounter = 0;
        cardpanel.gameObject.SetActive(false);

        // A roundamount of 0 means the game runs until the deck is empty instead of ending after a
        // set number of rounds.
        if (GameObject.FindGameObjectWithTag("GameController").GetComponent<playerselectionscriptv2>().roundamount == 0) {
            limitedrounds = false;
        }
        // Turn order is the order in which these tagged panels are found and appended, and each
        // player sets itself up before any turn starts.
        foreach (GameObject playerPanelInGame in GameObject.FindGameObjectsWithTag("PlayerPanelInGame")) {
            playerPanels.Add(playerPanelInGame);
            playerPanelInGame.GetComponent<Player>().assignVariables();
        }

        gameDeckComposer.composeStockDeck();


        Debug.Log("Amount of cards is : " + this.gameDeckComposer.getCardlist.Count);

        // Integer division over twice the player count, so the panel appears about halfway
        // through: 40 cards plus a saved cardcounter of 8 with 4 players gives 48 / 8 = 6. At
        // least one tagged panel must exist, or the divisor is zero.
        midgamecommercialcounter = (this.gameDeckComposer.getCardlist.Count + PlayerPrefs.GetInt("cardcounter"))/ (2 * GameObject.FindGameObjectsWithTag("PlayerPanelInGame").Length);

        // Every panel is hidden first, so next only has to switch on the current one.
        setallplayerpanelsInactive();


        next();
    }

    public void next() {
        // Runs on every turn change, but it can act at most once per game.
        halfGameChecker();
        // playerturn indexes playerPanels, and the static Playeramount bounds it, so both have to
        // grow together, as addplayer does.
        if (playerturn < playerselectionscriptv2.Playeramount) {

            GameObject currentplayer = playerPanels[playerturn];

            
           

            // Every thumbnail is switched off before the current player's is switched on, leaving
            // one highlighted.
            foreach(GameObject panel in playerPanels) {
                panel.GetComponent<Player>().deactivateThumb();
            }

            playerplaceholder.SetActive(true);

            currentplayer.SetActive(true);
            cardpanel.gameObject.SetActive(false);

            Player p = currentplayer.GetComponent<Player>();
            // The current player's statuses and secret missions are refreshed before that player
            // draws.
            p.getallstatus();
            p.getSecretMissions();

            p.activateThumb();

           
        }
        else {
            NextRound();
           
        }

    }

    /// <summary>
    /// roundcounter is 0 during the first pass. With roundamount 3, GameOver happens when it
    /// reaches 3, after the third round.
    /// </summary>
    public void NextRound() {
        playerturn = 0;
        roundcounter++;
        if (limitedrounds)
            if (roundcounter >= GameObject.FindGameObjectWithTag("GameController").GetComponent<playerselectionscriptv2>().roundamount) {
                GameOver();
                return;
            }
        // The integer Random.Range leaves out its upper bound, so each round adds 0, 1 or 2 to
        // drinkcounter.
        int drinkresult = UnityEngine.Random.Range(0, 3);
        drinkcounter = drinkcounter + drinkresult;
        next();
    }

    private void halfGameChecker() {
        // Only when boughtIapNoCommercials is true, and only once, on the call where roundcounter
        // equals midgamecommercialcounter.
        if ( GameObject.Find("menucontroller").GetComponent<IapScript>().boughtIapNoCommercials) {
            if (roundcounter == midgamecommercialcounter && !halfgamecheckerhasShowed) {
                halfgamecheckerhasShowed = true;
                supportPanel.SetActive(true);
                beastmode.Play();
            }
        }
    }


    /// <summary>
    /// The placeholder is hidden inside the loop, so with an empty playerPanels it keeps its
    /// current state.
    /// </summary>
    public void setallplayerpanelsInactive() {
        foreach(GameObject panel in playerPanels) {
            panel.SetActive(false);
            playerplaceholder.SetActive(false);
        }

    }

    public void Shaker() {
        setallplayerpanelsInactive();

        DrinkCounterPanel.SetActive(false);

        cardHeaderText.text = string.Empty;
        cardBodyText.text = string.Empty;
        cardpanel.gameObject.SetActive(true);
        // An empty deck ends the game at once; playerturn is not advanced in that case.
        if (this.gameDeckComposer.getCardlist.Count == 0)
        {
            GameOver();
        }
        else
        {
            // The upper bound is left out, so drawn is always a valid index into the card list.
            int drawn = UnityEngine.Random.Range(0, this.gameDeckComposer.getCardlist.Count);

            selectedCard = this.gameDeckComposer.getCardlist[drawn];

            cardpicture.sprite = selectedCard.GetComponent<Image>().sprite;

            // Enumerating a Transform yields its direct children, so only the card's own Header
            // and Body children are read. The card's built-in text is used unless CardScript has a
            // non-empty titel or detail, which then replaces it.
            foreach (Transform item in selectedCard.GetComponentInChildren<Transform>())
            {
                if (item.name == "Header")
                {

                    string cusHeader = selectedCard.GetComponent<CardScript>().titel;

                    cardHeaderText.text = (item.GetComponent<Text>().text);
                    if (!cusHeader.Equals(string.Empty))
                    {
                        cardHeaderText.text = cusHeader;
                    }
                }
                else if (item.name == "Body")
                {
                    string cusBody = selectedCard.GetComponent<CardScript>().detail;
                    cardBodyText.text = (item.GetComponent<Text>().text);
                    if (!cusBody.Equals(string.Empty))
                    {
                        cardBodyText.text = cusBody;

                    }
                }
            }

            explanation = selectedCard.GetComponent<CardScript>().cardexplanation;
            string cardtext = selectedCard.GetComponent<CardScript>().showertext;
            showerUItext.text = cardtext;

                // Restarts the scrolling notification from its start position for the new card.
                GameObject.Find("functiontext").GetComponent<notificationtext>().resetposition();

            string sm_type = selectedCard.GetComponent<CardScript>().Type;
            string sm_succes = selectedCard.GetComponent<CardScript>().smSucces;
            string sm_failure = selectedCard.GetComponent<CardScript>().smFailure;
            float t = selectedCard.GetComponent<CardScript>().smTime;

            // CardLevel 1 to 5 picks the card background; any other value keeps the sprite left by
            // the previous card.
            switch (selectedCard.GetComponent<CardScript>().CardLevel)
            {
                case 1:
                    cardbody.sprite = CardGreen;
                    break;
                case 2:
                    cardbody.sprite = CardBlue;
                    break;
                case 3:
                    cardbody.sprite = CardYellow;
                    break;
                case 4:
                    cardbody.sprite = CardRed;
                    break;
                case 5:
                    cardbody.sprite = CardExtreme;
                    break;

            }

            string typecard = selectedCard.GetComponent<CardScript>().Type;
            // The icon is chosen by card type; a type not listed here keeps the previous icon.
            if (typecard.Equals("Give Away"))
            {
                iconImage.sprite = Resources.Load<Sprite>("give away");
            }else if (typecard.Equals("Action"))
            {
                iconImage.sprite = Resources.Load<Sprite>("action");
            }else if (typecard.Equals("Status"))
            {
                iconImage.sprite = Resources.Load<Sprite>("status");
            }else if (typecard.Equals("Minigame"))
            {
                iconImage.sprite = Resources.Load<Sprite>("group");
            }
            else if (typecard.Equals("Secret_Mission"))
            {
                iconImage.sprite = Resources.Load<Sprite>("Secret_Mission");
            }
                // sm_type and typecard hold the same Type value, so a Status card adds a status to
                // the player whose turn it is (playerturn has not been advanced yet), with the
                // card explanation as its context.
                if (sm_type=="Status") {

                    PlayerStatus status = new PlayerStatus();
                    status.ispositive = selectedCard.GetComponent<CardScript>().pro;
                    status.lastsHowManyRounds = selectedCard.GetComponent<CardScript>().LastRounds;
                    status.statuscontext = explanation;
                    playerPanels[playerturn].GetComponent<Player>().playerstatusList.Add(status);
                }
            
                if (sm_type=="Secret_Mission") {
                
                
                    SecretMission secretMission = new SecretMission();
                 
                    // The objective is the body text as displayed, after any custom detail has
                    // replaced it.
                    secretMission.Objective = cardBodyText.text;
                        secretMission.succesMessage = sm_succes;
                        secretMission.failuremessage = sm_failure;
                        secretMission.time = t;
                    playerPanels[playerturn].GetComponent<Player>().smList.Add(secretMission);
                        // The countdown coroutine runs on this component, so it stops if this
                        // GameController is disabled or destroyed.
                        StartCoroutine(secretMission.Countdown(playerPanels[playerturn].GetComponent<Player>().playerName, smPanel));

                }

                    // The card is removed so it cannot be drawn again, and playerturn moves on so
                    // the next call to next shows the following player.
                    gameDeckComposer.getCardlist.RemoveAt(drawn);
                     playerturn++;
                }
            

    }
    public void giveawayactivatelistner() {
        foreach (string playername in playerselectionscriptv2.playernames) {



            // The lambda reads selectedCard when clicked, not when added, so it uses whichever
            // card is current at that moment. Each call adds another listener to every button,
            // which is why giveawaydisablelistner clears them.
            GameObject.Find(playername).GetComponent<Button>().onClick.AddListener(() => giveaway(playername, selectedCard.GetComponent<CardScript>().pro));
        }
    }

    public void giveawaydisablelistner() {
        foreach (string playername in playerselectionscriptv2.playernames) {
            // The button named AddButton(Clone) is left out, so its listeners stay in place.
            if (playername != "AddButton(Clone)") {
                GameObject.Find(playername).GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
    }

    /// <summary>
    /// Both arguments are ignored; the method only re-enables the next-player button and moves to
    /// the next turn.
    /// </summary>
    public void giveaway(string playername, bool pro) {
        nextplayerbutton.enabled = true;
        next();
    }

    public void GameOver()
    {
        // The ad is shown only when the no-commercials purchase is absent; the game-over panel
        // appears either way.
        if (GameObject.Find("menucontroller").GetComponent<IapScript>().boughtIapNoCommercials == false)
        {
            GameObject.Find("menucontroller").GetComponent<Commercialscript>().ShowAd("");
        }

        GameOverPanel.SetActive(true);
    }

    public void BackToMainMenu()
    {
        // Destroy takes effect at the end of the frame, and the main_menu scene is loaded after
        // these objects have been scheduled for removal.
        Destroy(GameObject.Find("GameController"));
        Destroy(GameObject.Find("DeckEditor"));
        Destroy(GameObject.Find("Unlocker"));

        foreach (string playername in playerselectionscriptv2.playernames)
        {
            Destroy(GameObject.Find(playername + "picture"));
            Destroy(GameObject.Find(playername + "Class"));

        }


    
        foreach (GameObject card in GameObject.FindGameObjectsWithTag("Card")) {
            Destroy(card);
        }

        Destroy(GameObject.Find("menucontroller"));
        // Resets the static player count so the next game starts counting from zero.
        playerselectionscriptv2.playercount = 0;
        SceneManager.LoadScene("main_menu");
    }

    public void RateThisApp()
    {
        Application.OpenURL("market://details?id=com.SolsaTo.DrinkingGame");
    }




    public void addplayermakeapanelctive() {
        this.addplayerpanel.SetActive(true);


    }

    public void closeAddPlayerMakePanel() {
        this.addplayerpanel.SetActive(false);

    }

    public void addplayerphoto() {

        // The handler is subscribed before the camera is opened, and OnImagePicked removes itself,
        // so repeated calls do not stack handlers.
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
        SA_Singleton<AndroidCamera>.Instance.GetImageFromCamera();
    }
    void OnImagePicked(AndroidImagePickResult result) {
        Debug.Log("OnImagePicked");
        if (result.IsSucceeded) {
            AN_PoupsProxy.showMessage("Image Pick Rsult", "Succeeded, path: " + result.ImagePath);

            // GetComponentInChildren checks the object itself first, so child2 is the first
            // RawImage found from child1's object downward, which is child1.
            Component child1 = camerabutton.GetComponentInChildren(typeof(RawImage));
            Component child2 = child1.GetComponentInChildren(typeof(RawImage));
            child2.GetComponent<RawImage>().texture = result.Image;
        } else {
            AN_PoupsProxy.showMessage("Image Pick Rsult", "Failed");
        }


        SA_Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePicked;
    }

    /// <summary>
    /// Builds a panel from the in-game add-player form. The new player is appended to playerPanels
    /// and Playeramount is raised, so they take turns after everyone already playing.
    /// </summary>
    public void addplayer(GameObject panel) {
        GameObject newplayer = Instantiate(this.playerPanelInGame);
        newplayer.transform.SetParent(playerPanelInGamePlaceHolder.transform);

        string newplayername;
        int age;
        bool isfemale;

        newplayername = panel.GetComponent<addmenuPlayerIngameScript>().playersNameTextField.text;
        // A non-numeric age counts as 0, the default age.
        int.TryParse(panel.GetComponent<addmenuPlayerIngameScript>().ageField.text, out age);
        isfemale = panel.GetComponent<addmenuPlayerIngameScript>().isfemale;
        // Without a chosen photo, the texture of the zwervercrust RawImage is used as the player's
        // picture.
        if (panel.GetComponent<addmenuPlayerIngameScript>().playerPhoto.texture == null) {
            Texture texture = GameObject.Find("zwervercrust").GetComponent<RawImage>().texture;

            newplayer.GetComponent<Player>().playerPhoto.texture = texture;
        }
        else {
            Texture texture = panel.GetComponent<addmenuPlayerIngameScript>().playerPhoto.texture;

            newplayer.GetComponent<Player>().playerPhoto.texture = texture;
           
        }

        newplayer.GetComponent<Player>().playerName = newplayername;
        newplayer.GetComponent<Player>().age = age;
        newplayer.GetComponent<Player>().female = isfemale;
        newplayer.GetComponent<Player>().assignVariables();
        playerPanels.Add(newplayer);
        playerselectionscriptv2.Playeramount++;


    }
}
