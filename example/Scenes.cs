// The host's part: builds, in code, the objects that the splash and main_menu scenes and their
// prefabs hold, from the game's own classes, and wires each control to the handler the scene
// names. Prefabs are kept under an inactive "Prefabs" object, as templates for Instantiate.
using System.Reflection;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using UObject = UnityEngine.Object;

public static class Scenes
{
    public static void Register()
    {
        // Host.LoadScene runs these builders by key; Game.Start loads the splash key.
        Host.Scenes["splash"] = Splash;
        Host.Scenes["main_menu"] = MainMenu;
    }

    static void Splash()
    {
        var splash = new GameObject("splash");
        // The disclaimer starts hidden and is passed to splashscreen, which in this code holds the
        // only reference to it.
        var disclaimer = Obj("DisclaimerPanel", splash, false);
        Label("Text", disclaimer, "This game is meant for adults. Drink responsibly.");
        splash.AddComponent<splashscreen>().DisclaimerPanel = disclaimer;
        // rotationVector is a private serialized field of Kakera.Rotator, so it is written through
        // Set, as a scene file would write it.
        Set(Obj("Spinner", splash).AddComponent<Kakera.Rotator>(), "rotationVector", new Vector3(0, 0, -90));
    }

    static void MainMenu()
    {
        // Because this root is inactive, nothing under it is active in the hierarchy, so
        // Game.Find, FindObjectsOfType and show never reach these templates.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // The tag lets scripts reach this object through FindGameObjectWithTag("GameController")
        // while it is active.
        var mc = new GameObject("menucontroller") { tag = "GameController" };
        mc.AddComponent<LanguageManager>();
        var menu = mc.AddComponent<menuscript>();
        var selection = mc.AddComponent<playerselectionscriptv2>();
        mc.AddComponent<IapScript>();
        var commercials = mc.AddComponent<Commercialscript>();
        var purchaser = mc.AddComponent<Purchaser>();
        // Unlocker is a root of its own, reached here only through the Commercialscript field.
        var unlock = new GameObject("Unlocker");
        unlock.AddComponent<unlocker>();
        commercials.Unlocker = unlock;
        // menuscript is given the LanguageManager on its own object directly instead of looking it
        // up.
        menu.lg = mc.GetComponent<LanguageManager>();

        var canvas = new GameObject("Canvas");
        selection.mainMenuCanvas = canvas;
        // The title starts empty and carries the key title through Label's Languagecomponent.
        Label("Title", canvas, "", "title");
        var language = Obj("LanguageDropdown", canvas).AddComponent<Dropdown>();
        // Option 0 is the Language heading, so English is value 1 and Nederlands value 2; every
        // change calls menuscript.languageischanged.
        language.options.AddRange(new[] { "Language", "English", "Nederlands" });
        language.onValueChanged.AddPersistentListener(menu, "languageischanged");
        menu.languagedropdown = language;
        var bar = Obj("progressionbar", canvas).AddComponent<ProgresBarScript>();
        // The progress button is a template under Prefabs, with an Image, a Button and its own
        // script, and ProgresBarScript holds a reference to it.
        bar.progressButton = Obj("ProgressButton", prefabs);
        bar.progressButton.AddComponent<Image>();
        bar.progressButton.AddComponent<Button>();
        bar.progressButton.AddComponent<ProgresButtonScript>();
        var zwerver = new GameObject("zwervercrust").AddComponent<RawImage>();
        // A separate root, outside the canvas; its 2x2 texture makes show print picture 2x2 turned
        // 0 while the object is unrotated.
        zwerver.texture = new Texture2D(2, 2) { name = "default picture" };

        // The EULA, exit, mail and IAP panels start hidden; each button calls the named method on
        // menuscript, or on Purchaser for buying and restoring.
        menu.eulapanel = Obj("EulaPanel", canvas, false);
        Label("Text", menu.eulapanel, "", "eula");
        Btn("AcceptButton", menu.eulapanel, menu, "acceptEula");
        menu.exitpanel = Obj("ExitPanel", canvas, false);
        Btn("YesButton", menu.exitpanel, menu, "exitgame");
        Btn("NoButton", menu.exitpanel, menu, "noExit");
        menu.Mailpanel = Obj("MailPanel", canvas, false);
        Btn("CloseButton", menu.Mailpanel, menu, "Closemailpanel");
        menu.IAPPanel = Obj("IAPPanel", canvas, false);
        // This child stays active, so it shows as soon as IAPPanel is switched on.
        menu.noCommercialIapPanel = Obj("NoCommercialPanel", menu.IAPPanel);
        Btn("BuyButton", menu.noCommercialIapPanel, purchaser, "BuyNonConsumable");
        Btn("RestoreButton", menu.IAPPanel, purchaser, "RestorePurchases");
        Btn("CloseButton", menu.IAPPanel, menu, "disableIAPPanel");

        var extra = menu.extraPanel = Obj("ExtraPanel", canvas, false);
        Btn("MailButton", extra, menu, "Openmailpanel");
        Btn("CastButton", extra, menu, "castToPcLink");
        Btn("IapButton", extra, menu, "activateIAPpanel");
        Btn("ResetButton", extra, menu, "resetPP");
        Btn("CloseButton", extra, menu, "extramenuclose");
        // The round controls sit inside the hidden extra panel but are handed to
        // playerselectionscriptv2.
        selection.roundToggle = Obj("RoundToggle", extra).AddComponent<Toggle>();
        selection.roundinput = Obj("RoundInput", extra).AddComponent<InputField>();

        var ads = Obj("CommercialPanel", canvas);
        Btn("WatchAdButton", ads, commercials, "commercialbuttonpressed");
        // Both counter labels sit on the active commercial panel and are handed to
        // Commercialscript.
        commercials.counternumber = Label("Counter", ads);
        commercials.Countertext = Label("CounterText", ads);

        // One level-select template is shared by both player templates through
        // LevelSelectPanelPrefab.
        var level = Obj("LevelSelectPanel", prefabs);
        Btn("StartButton", level, selection, "start2017");
        // Each player template points at the other, not at itself. Instantiate remaps references
        // that lead into the cloned tree, so a self-reference would make every copy point at
        // itself, while the other template lies outside the copy and is kept as it is.
        var players = new[] { MenuPlayerPanel(prefabs, level), MenuPlayerPanel(prefabs, level) };
        players[0].playerpanelPrefab = players[1].gameObject;
        players[1].playerpanelPrefab = players[0].gameObject;
        // The visible first panel is a copy of players[0], renamed so that show prints PlayerPanel
        // instead of PlayerPanel(Clone).
        var first = UObject.Instantiate(players[0].gameObject);
        first.name = "PlayerPanel";
        first.transform.SetParent(canvas.transform, false);

        // The game canvas is built before RateButton, so that the button can target its
        // GameController.
        var game = GameCanvas(prefabs, selection);
        Btn("RateButton", extra, game, "RateThisApp");
        menu.DeckEditor = DeckEditor(prefabs, menu);
        StockCards();
    }

    static MenuPlayerScript MenuPlayerPanel(GameObject prefabs, GameObject levelPanel)
    {
        var panel = Obj("PlayerPanel", prefabs);
        // Instantiate copies the tag, so every panel made from this template is tagged
        // MainMenuPlayer too.
        panel.tag = "MainMenuPlayer";
        var script = panel.AddComponent<MenuPlayerScript>();
        (script.playerPhoto, script.playerPhotoIcon, script.playersNameTextField, script.ageField, script.genderToggle) = PlayerFields(panel);
        // AddButton stores the button's GameObject, not the Button component.
        script.AddButton = Btn("AddButton", panel, script, "AddDrinkerButton").gameObject;
        Btn("PlayButton", panel, script, "OpenLevelSelectPanel");
        Btn("CameraButton", panel, script, "takepicture");
        Btn("RotateButton", panel, script, "rotatePicture");
        var options = Obj("optionsPanel", panel);
        // The deck-editor and settings buttons get no listener here.
        Obj("DeckEditorButton", options).AddComponent<Button>();
        script.settingsButton = Obj("SettingsButton", options);
        script.settingsButton.AddComponent<Button>();
        script.LevelSelectPanelPrefab = levelPanel;
        return script;
    }

    /// <summary>The photo, name, age and gender controls that both player prefabs hold.</summary>
    static (RawImage, Image, InputField, InputField, Toggle) PlayerFields(GameObject panel) =>
        (Obj("Photo", panel).AddComponent<RawImage>(), Obj("PhotoIcon", panel).AddComponent<Image>(),
         Obj("NameInput", panel).AddComponent<InputField>(), Obj("AgeInput", panel).AddComponent<InputField>(),
         Obj("FemaleToggle", panel).AddComponent<Toggle>());

    static GameController GameCanvas(GameObject prefabs, playerselectionscriptv2 selection)
    {
        // The game canvas is an inactive root of its own, so it stays out of Find and show until
        // it is activated; playerselectionscriptv2 holds it as mainGameCanvas.
        var canvas = Obj("GameCanvas", null, false);
        selection.mainGameCanvas = canvas;
        canvas.AddComponent<Timer>().timer = Label("PlayTime", canvas);
        var gameMenu = canvas.AddComponent<MainGameMenuScript>();
        // GameController sits on its own child object, and GameDeckComposer shares that object.
        var gc = Obj("GameController", canvas).AddComponent<GameController>();
        var composer = gc.gameObject.AddComponent<GameDeckComposer>();

        var placeholder = Obj("PlayerPlaceholder", canvas);
        // The one placeholder is given to GameController both as an object and as a transform, and
        // to the selection script as well.
        gc.playerplaceholder = placeholder;
        gc.playerPanelInGamePlaceHolder = placeholder.transform;
        selection.playerPanelInGamePlaceHolder = placeholder;
        gc.Pros = Label("Pros", placeholder);
        gc.Cons = Label("Cons", placeholder);
        var player = Obj("PlayerPanelInGame", prefabs);
        player.tag = "PlayerPanelInGame";
        var p = player.AddComponent<Player>();
        p.playerPhoto = Obj("Photo", player).AddComponent<RawImage>();
        p.playerNameText = Label("Name", player);
        p.secretMissionsText = Label("SecretMissions", player);
        p.thumb = Obj("Thumb", player);
        Btn("ShakeButton", player, gc, "Shaker");
        // One in-game player template, tagged PlayerPanelInGame, serves both GameController and
        // the selection script; its Shake button calls GameController.Shaker.
        gc.playerPanelInGame = selection.playerPanelInGame = player;

        // The card panel starts hidden, and its background, icon, picture, header, body and Next
        // button are each handed to GameController.
        var card = gc.cardpanel = Obj("CardPanel", canvas, false);
        gc.cardbody = Obj("Background", card).AddComponent<Image>();
        gc.iconImage = Obj("Icon", card).AddComponent<Image>();
        gc.cardpicture = Obj("Picture", card).AddComponent<Image>();
        gc.cardHeaderText = Label("Header", card);
        gc.cardBodyText = Label("Body", card);
        gc.nextplayerbutton = Btn("NextButton", card, gc, "next");
        var function = Obj("functiontext", canvas);
        gc.showerUItext = function.AddComponent<Text>();
        function.AddComponent<notificationtext>().speed = -2;
        gc.DrinkCounterPanel = Obj("DrinkCounterPanel", canvas);

        var sm = gc.smPanel = Obj("SmPanel", canvas, false);
        var smTexts = sm.AddComponent<smpanel>();
        smTexts.objectiveText = Label("Objective", sm);
        smTexts.playerNameText = Label("Player", sm);
        smTexts.succesText = Label("Succes", sm);
        smTexts.failureText = Label("Failure", sm);
        // Btn with no target adds no listener, so the close button is wired to its own
        // OnButtonTouched.ClosePanel instead, with the SmPanel as that component's panel.
        var close = Btn("CloseButton", sm, null, null);
        var touched = close.gameObject.AddComponent<OnButtonTouched>();
        close.onClick.AddPersistentListener(touched, "ClosePanel");
        touched.panel = sm;
        // Red and Green are the pressed and unpressed sprites; Game.Run calls onbuttonPressed and
        // onbuttonReleased around the click.
        touched.pressed_sprite = Resources.Load<Sprite>("Red");
        touched.unpressed_Sprite = Resources.Load<Sprite>("Green");
        close.gameObject.AddComponent<Image>();
        Label("Text", close.gameObject, "OK").gameObject.AddComponent<UnityEngine.UI.Gradient>();

        gc.GameOverPanel = Obj("GameOverPanel", canvas, false);
        Btn("BackButton", gc.GameOverPanel, gc, "BackToMainMenu");
        Btn("RateButton", gc.GameOverPanel, gc, "RateThisApp");
        gc.supportPanel = Obj("SupportPanel", canvas, false);
        gc.beastmode = Obj("beastmode", gc.supportPanel).AddComponent<AudioSource>();
        var helper = Obj("HelperPanel", canvas);
        Btn("OkButton", helper, helper.AddComponent<HelperScript>(), "HelperpanelPressed");

        gameMenu.menu = Obj("GameMenu", canvas, false);
        Btn("ReturnButton", gameMenu.menu, gameMenu, "ReturnToGame");
        Btn("QuitButton", gameMenu.menu, gameMenu, "Quit");
        // MainMenuButton calls GameController.BackToMainMenu, the same handler as the Back button
        // on the game-over panel.
        Btn("MainMenuButton", gameMenu.menu, gc, "BackToMainMenu");

        Btn("AddPlayerButton", canvas, gc, "addplayermakeapanelctive");
        // This add-player panel is named Canvas but sits under GameCanvas, so Game.Find reaches it
        // as GameCanvas/Canvas, while a plain Canvas still finds the main menu root.
        var add = gc.addplayerpanel = Obj("Canvas", canvas, false);
        Btn("CloseButton", add, gc, "closeAddPlayerMakePanel");
        gc.camerabutton = Btn("CameraButton", add, gc, "addplayerphoto");
        Obj("Picture", gc.camerabutton.gameObject).AddComponent<RawImage>();
        // As with the menu players, the two templates point at each other; the one copy goes under
        // the add panel and keeps its (Clone) suffix.
        var ingame = new[] { IngamePlayerPanel(prefabs), IngamePlayerPanel(prefabs) };
        ingame[0].playerpanelPrefab = ingame[1].gameObject;
        ingame[1].playerpanelPrefab = ingame[0].gameObject;
        UObject.Instantiate(ingame[0].gameObject).transform.SetParent(add.transform, false);

        // The custom card template is built by Card, so it has the children that the game's
        // scripts look up by name.
        composer.customcardPrefab = Card(prefabs, "CustomCard");
        return gc;
    }

    static addmenuPlayerIngameScript IngamePlayerPanel(GameObject prefabs)
    {
        var panel = Obj("AddPlayerPanel", prefabs);
        var script = panel.AddComponent<addmenuPlayerIngameScript>();
        (script.playerPhoto, script.playerPhotoIcon, script.playersNameTextField, script.ageField, script.genderToggle) = PlayerFields(panel);
        script.AddButton = Btn("AddButton", panel, script, "AddDrinkerButton").gameObject;
        Btn("TakePictureButton", panel, script, "takepicture");
        Btn("RotateButton", panel, script, "rotatePicture");
        return script;
    }

    static GameObject DeckEditor(GameObject prefabs, menuscript menu)
    {
        // The deck editor is another inactive root; it is stored in menuscript.DeckEditor.
        var editor = Obj("DeckEditor", null, false);
        var e = editor.AddComponent<CardEditor>();
        Btn("CloseEditorButton", editor, menu, "closeDecksEditor");
        var viewport = Obj("Viewport", editor);
        // The cast holds because every GameObject here starts with a RectTransform; CardEditor and
        // menuscript share the same viewport.
        e.viewport = menu.rt = (RectTransform)viewport.transform;
        Btn("AddCardButton(Editor)", viewport, e, "step1Open");

        e.Step1Panel = Obj("Step1Panel", editor, false);
        // Each Level button passes its own number, from 1 to 5, as its argument; the value is
        // taken when the button is made.
        for (int level = 1; level <= 5; level++) Btn("Level" + level, e.Step1Panel, e, "onlevelbuttonclickevent", level);

        var add = e.AddCardPanel = Obj("AddCardPanel", editor, false);
        e.CardBackGround = Obj("CardBackground", add).AddComponent<Image>();
        var icon = Btn("IconButton", add, e, "OnIconButtonPressed");
        e.CardIcon = icon.gameObject.AddComponent<Image>();
        e.TitleInput = Obj("TitleInput", add).AddComponent<InputField>();
        // The title and detail inputs report every change to CardEditor.
        e.TitleInput.onValueChanged.AddPersistentListener(e, "OnTitleTextChanged");
        e.DetailInput = Obj("DetailInput", add).AddComponent<InputField>();
        e.DetailInput.onValueChanged.AddPersistentListener(e, "OnDetailTextChanged");
        e.previewTitleText = Label("PreviewTitle", add);
        e.previewDetailText = Label("PreviewDetail", add);
        e.picturepreview = Obj("Picture", add);
        e.picturepreview.AddComponent<RawImage>();
        Btn("CameraButton", add, e, "takepicture");
        Btn("GalleryButton", add, e, "selectPictureFromGalary");
        Btn("NextButton", add, e, "Openstep3");
        Btn("CloseButton", add, e, "closeAddCardPanel");

        // Step 3 groups the status panels and the secret-mission time and message panels; Save and
        // Close both call CardEditor.
        var step3 = e.step3panel = Obj("Step3Panel", editor, false);
        e.statusPanel = Obj("StatusPanel", step3);
        e.proToggle = Obj("ProToggle", e.statusPanel).AddComponent<Toggle>();
        e.proToggle.onValueChanged.AddPersistentListener(e, "OnProBoxChanged");
        e.statusPanel2 = Obj("StatusPanel2", step3);
        e.playercardText = Label("PlayerText", e.statusPanel2);
        e.drinkingAmountText = Label("DrinkingAmount", e.statusPanel2);
        e.secret_mission_timePanel = Obj("SmTimePanel", step3);
        e.secret_mission_timeInput = Label("Minutes", e.secret_mission_timePanel);
        e.secret_mission_failureMessage = Obj("SmFailurePanel", step3);
        e.secret_mission_failureMessageInput = Label("Message", e.secret_mission_failureMessage);
        e.secret_mission_succesMessage = Obj("SmSuccesPanel", step3);
        e.secret_mission_succesMessageInput = Label("Message", e.secret_mission_succesMessage);
        Btn("SaveButton", step3, e, "saveCard");
        Btn("CloseButton", step3, e, "closeAddCardPanelStep3");

        var online = editor.AddComponent<OnlineScript>();
        // OnlineScript and CardEditor both hold the same OnlinePanel object.
        online.OnlinePanel = e.onlinePanel = Obj("OnlinePanel", editor, false);
        Btn("OnlineButton", editor, online, "opengetCards");
        online.view = Obj("View", online.OnlinePanel).transform;
        online.variableSetText = Label("SetInput", online.OnlinePanel);
        online.NextSetButton = Btn("NextSetButton", online.OnlinePanel, online, "VariableSet").gameObject;
        Btn("BackButton", online.OnlinePanel, online, "backOffline");
        online.deckPrefab = Obj("OnlineDeck", prefabs);
        var deck = online.deckPrefab.AddComponent<OnlineDeck>();
        deck.deckNameText = Label("Name", online.deckPrefab);
        deck.AmountOfCardsText = Label("Amount", online.deckPrefab);
        online.cardPrefab = Card(prefabs, "OnlineCard");
        var utility = online.cardPrefab.AddComponent<OnlineUtility>();
        online.cardPrefab.AddComponent<Button>().onClick.AddPersistentListener(utility, "OpenUtility");
        // These lookups need the ImageMask, HeaderPanel/Text and TextPanel/Text children that Card
        // has just made; if one were missing, Find would return null and the line would throw.
        utility.picture = online.cardPrefab.transform.Find("ImageMask").gameObject;
        utility.HeaderText = online.cardPrefab.transform.Find("HeaderPanel/Text").GetComponent<Text>();
        utility.BodyText = online.cardPrefab.transform.Find("TextPanel/Text").GetComponent<Text>();
        // The util panel starts hidden inside the card, and OpenUtility is wired to the card's own
        // Button.
        utility.util = Obj("UtilPanel", online.cardPrefab, false);
        Btn("SaveButton", utility.util, utility, "saveCard");
        Btn("EnlargeButton", utility.util, utility, "enlarge");

        e.cardPrefab = Card(prefabs, "EditorCard");
        // The Edit button passes the template's own CardScript as its argument.
        Btn("EditButton", e.cardPrefab, e, "editcustomCard2018", e.cardPrefab.GetComponent<CardScript>());
        // The Delete button gets no listener. Its DeleteCardButton points at the editor, which
        // lies outside the card, so every copy of the card keeps that same editor.
        Btn("DeleteButton", e.cardPrefab, null, null).gameObject.AddComponent<DeleteCardButton>().editor = e;
        return editor;
    }

    /// <summary>A card prefab with the children the game's scripts look for by name.</summary>
    static GameObject Card(GameObject parent, string name)
    {
        var card = Obj(name, parent);
        card.AddComponent<Image>();
        card.AddComponent<CardScript>();
        Obj("BackgroundCard", card).AddComponent<Image>();
        Label("Text", Obj("HeaderPanel", card));
        Label("Text", Obj("TextPanel", card));
        Obj("IconPanel", card).AddComponent<Image>();
        Obj("ImageMask", card).AddComponent<RawImage>();
        // An empty key is still not null, so Header and Body each get a Languagecomponent.
        Label("Header", card, "", "");
        Label("Body", card, "", "");
        return card;
    }

    static void StockCards()
    {
        // The stock cards sit on an active root and are tagged Card, which show skips. Card n gets
        // level n and types[n-1], and odd n loads Green while even n loads Blue: Card3 is a Green
        // Minigame card with the keys card3Head and card3.
        var stock = new GameObject("StockCards");
        string[] types = { "Action", "Give Away", "Minigame", "Status", "Secret_Mission" };
        for (int n = 1; n <= 5; n++)
        {
            var card = new GameObject("Card" + n) { tag = "Card" };
            card.transform.SetParent(stock.transform, false);
            card.AddComponent<Image>().sprite = Resources.Load<Sprite>(n % 2 == 0 ? "Blue" : "Green");
            var data = card.AddComponent<CardScript>();
            data.CardLevel = n;
            data.Type = types[n - 1];
            data.pro = true;
            data.LastRounds = 2;
            data.cardexplanation = "You may skip your next drink";
            data.showertext = "Everybody drinks once when the shower text scrolls by";
            data.smTime = 60;
            data.smSucces = "Well done: hand out three drinks";
            data.smFailure = "Failed: drink three times";
            Label("Header", card, "", "card" + n + "Head");
            Label("Body", card, "", "card" + n);
        }
    }

    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before SetActive, so the activity is applied to the object in its
        // final place in the tree.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "", string key = null)
    {
        var go = Obj(name, parent);
        var label = go.AddComponent<Text>();
        label.text = text;
        // Component.tag writes the GameObject's tag, so the label's own object is tagged with the
        // key, such as title; a null key adds no Languagecomponent.
        if (key != null) go.AddComponent<Languagecomponent>().tag = key;
        return label;
    }

    static Button Btn(string name, GameObject parent, UObject target, string method, object argument = null)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        // With no target, the button is returned without a listener, for the caller to wire.
        if (target != null) button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>Sets a private serialized field, as loading a scene does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
