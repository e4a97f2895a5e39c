/*
 * Lets the player build, edit and delete custom cards in a Unity UI. Each card is stored in four
 * places: a cc<n> element in saveCardData.xml, title and detail strings in Languages.xml, a
 * .CC<n>.png picture under the persistent data path, and entries in the deck data file. A card is
 * built across several panels: a level button picks the background, the icon button cycles the
 * card type, and the text inputs feed the preview. Openstep3 then shows the extra fields that a
 * status or secret-mission card needs. saveCard writes the picture, then calls saveCardEntry,
 * updateDeckData and the language update, and rebuilds the list with LoadAllCustomCards. The
 * static cardcounter, kept in PlayerPrefs, numbers new cards and bounds the reload loop, while
 * edit and CardPicture, set by editcustomCard, turn a save into a rewrite of an existing card.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the card being built in instance fields; only cardcounter is static and so shared by every
/// instance.
/// </summary>
public class CardEditor : MonoBehaviour
{
    /// <summary>
    /// Deck that updateDeckData adds newly created cards to; it is set through setdecknumber and
    /// matched against a deck's ID text.
    /// </summary>
    public int belongsToDeckNumber;
    public Text drinkingAmountText;
    public string drinkingamountString;
    public Text playercardText;
    public string playercardString;
    public string smTime;
    public string smSucces;
    public string smFailure;

    /// <summary>
    /// Shared by saveCardEntry and LoadAllCustomCards; each replaces it with a fresh load from disk
    /// before use, so nothing carries over between calls.
    /// </summary>
    private XmlDocument xmldoc;
    /// <summary>
    /// Set to true by editcustomCard and editcustomCard2018, and to false by step1Open; it chooses
    /// between adding a new cc&lt;n&gt; element and rewriting the one named by CardPicture.
    /// </summary>
    public Boolean edit;
    public bool ispro;

    public GameObject AddCardPanel;
    public GameObject PreviewPanel;
    public GameObject cardPrefab;
    public Transform viewport;
    public GameObject picturepreview;
    public GameObject Step1Panel;
    public GameObject step3panel;
    public GameObject statusPanel;
    public GameObject statusPanel2;
    public GameObject actionPanel;
    public GameObject secret_mission_timePanel;
    public GameObject secret_mission_failureMessage;
    public GameObject secret_mission_succesMessage;
    public Input timeinput;
    public GameObject onlinePanel;
    public Text secret_mission_timeInput;
    public Text secret_mission_failureMessageInput;
    public Text secret_mission_succesMessageInput;
    /// <summary>
    /// Highest card number handed out so far. saveCard raises it for each new card and deleteCard
    /// leaves it as it is, so the numbers of deleted cards are not handed out again.
    /// </summary>
    public static int cardcounter;
    public Slider cardLevelSlider;
    public InputField TitleInput;
    public InputField DetailInput;
    public Text CardLevelText;
    public Text CardIconText;
    public Text previewTitleText;
    public Text previewDetailText;
    public Image CardBackGround;
    public Image CardIcon;
    /// <summary>
    /// Picture name of the card, such as CC7. In edit mode it names the card being rewritten, but
    /// LoadAllCustomCards overwrites it with each card it reads, so editcustomCard has to set it
    /// again before an edit is saved.
    /// </summary>
    private string CardPicture;
    public int cardnumber;
    public string CardTitel;
    public string CardDetail;
    /// <summary>
    /// Level 1 to 5 chosen in onlevelbuttonclickevent and saved as the level attribute; it is a
    /// separate field from levelNumber below.
    /// </summary>
    public int levelnumber;
    public string iconstring;
    public Toggle proToggle;
    public System.Collections.Generic.List<Languages> translations = new System.Collections.Generic.List<Languages>();
    public int levelNumber = 1;
    /// <summary>
    /// Card type index from 1 to 5 (Action, Give Away, Minigame, Status, Secret_Mission); it drives
    /// the icon, iconstring and which step 3 panels are shown.
    /// </summary>
    public int iconnumber = 1;

    public int GetCardCounter()
    {
        return cardcounter;
    }
    public void SetCardCounter(int cardCounters)
    {
        cardcounter = cardCounters;
    }
    private void Awake()
    {
        // Keeps this object, and with it the card being edited, alive when another scene is
        // loaded.
        DontDestroyOnLoad(gameObject);
        try
        {
            // PlayerPrefs.GetInt returns 0 for a key that was never set, so a first run starts at
            // 0 and the first saved card becomes CC1.
            cardcounter = PlayerPrefs.GetInt("cardcounter");
        }
        catch
        {
            cardcounter = 0;
        }
        Debug.Log("cardcounter =" + cardcounter);
    }
    public void setdecknumber(int decknumber)
    {
        belongsToDeckNumber = decknumber;
    }
    public void OpenAddCardPanel()
    {
        AddCardPanel.SetActive(true);
        // Refreshes the icon so that the preview and iconstring match iconnumber before the player
        // changes anything.
        onIconSliderChanged();
    }
    public void closeAddCardPanel()
    {
        AddCardPanel.SetActive(false);
    }

    public void closeAddCardPanelStep3()
    {
        step3panel.SetActive(false);
    }

    /// <summary>
    /// Shows the editing panel with the background for the chosen level. Values outside 1 to 5
    /// leave both the sprite and levelnumber as they were. The parameter hides the levelNumber
    /// field, so only levelnumber changes here.
    /// </summary>
    public void onlevelbuttonclickevent(int levelNumber)
    {
        Step1Panel.SetActive(false);
        AddCardPanel.SetActive(true);
        switch (levelNumber)
        {
            case 1:
                CardBackGround.sprite = Resources.Load<Sprite>("GreenNew");
                levelnumber = levelNumber;
                break;
            case 2:
                CardBackGround.sprite = Resources.Load<Sprite>("BlueNew");
                levelnumber = levelNumber;
                break;
            case 3:
                CardBackGround.sprite = Resources.Load<Sprite>("YellowNew");
                levelnumber = levelNumber;
                break;
            case 4:
                CardBackGround.sprite = Resources.Load<Sprite>("RedNew");
                levelnumber = levelNumber;
                break;
            case 5:
                CardBackGround.sprite = Resources.Load<Sprite>("Extreme");
                levelnumber = levelNumber;
                break;
        }

    }
    /// <summary>
    /// Starts a new card: clearing edit makes saveCard take the add path with a fresh number.
    /// </summary>
    public void step1Open()
    {
        Step1Panel.SetActive(true);
        edit = false;
    }

    public void step1back()
    {
        Step1Panel.SetActive(false);
    }
    /// <summary>
    /// Cycles iconnumber through 1 to 5 and wraps around, so 5 becomes 1 and the icon then shows
    /// Action; the second onIconSliderChanged call displays the new value.
    /// </summary>
    public void OnIconButtonPressed()
    {
        onIconSliderChanged();
        if (iconnumber < 5)
        {
            iconnumber++;
        }
        else
        {
            iconnumber = 1;
        }
        onIconSliderChanged();

    }
    /// <summary>
    /// Sets the icon sprite and iconstring from iconnumber. iconstring is the value that gets
    /// saved, and editcustomCard maps these exact strings back to numbers, so both switches must
    /// change together. Numbers outside 1 to 5 leave both untouched.
    /// </summary>
    public void onIconSliderChanged()
    {
        switch (iconnumber)
        {
            case 1:
                CardIcon.sprite = Resources.Load<Sprite>("Action");
                iconstring = "Action";
                break;
            case 2:
                CardIcon.sprite = Resources.Load<Sprite>("give away");
                iconstring = "Give Away";
                break;
            case 3:
                CardIcon.sprite = Resources.Load<Sprite>("group");
                iconstring = "Minigame";
                break;
            case 4:
                CardIcon.sprite = Resources.Load<Sprite>("Status");
                iconstring = "Status";
                break;
            case 5:
                CardIcon.sprite = Resources.Load<Sprite>("Secret_Mission");
                iconstring = "Secret_Mission";
                break;
        }
    }
    /// <summary>
    /// Mirrors the title input into the preview and into CardTitel; saving reads TitleInput
    /// directly.
    /// </summary>
    public void OnTitleTextChanged()
    {
        previewTitleText.text = TitleInput.text;
        CardTitel = previewTitleText.text;

    }
    public void OnDetailTextChanged()
    {
        previewDetailText.text = DetailInput.text;
        CardDetail = previewDetailText.text;
    }

    public void takepicture()
    {
        // The handler is subscribed before the camera is asked for an image, so the result is not
        // missed; OnImagePicked removes it again.
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
        SA_Singleton<AndroidCamera>.Instance.GetImageFromCamera();
    }

    public void selectPictureFromGalary()
    {
        PickImage();
    }
    private void PickImage()
    {
        // The same limit is passed to the picker and to both texture loads.
        int maxSize = 521;
        NativeGallery.Permission permission = NativeGallery.GetImageFromGallery((path) =>
        {
            Debug.Log("Image path: " + path);
            // A null path means no image came back, and the preview is left as it was.
            if (path != null)
            {
                // Create Texture from selected image
                Texture2D texture = NativeGallery.LoadImageAtPath(path, maxSize, true, true, false);
                if (texture == null)
                {
                    Debug.Log("Couldn't load texture from " + path);
                    return;
                }
                // Only the preview changes here; saveCard later takes the picture from this
                // RawImage, not from a path.
                picturepreview.GetComponent<RawImage>().texture = NativeGallery.LoadImageAtPath(path, maxSize, true, true, false);
            }
        }, "Select a PNG image", "image/png", maxSize);

        Debug.Log("Permission result: " + permission);
    }

    /// <summary>
    /// Receives the camera result. On success the picked path goes into CardPicture and the image
    /// into the preview; on failure only a message is shown.
    /// </summary>
    private void OnImagePicked(AndroidImagePickResult result)
    {
        Debug.Log("OnImagePicked");
        if (result.IsSucceeded)
        {
            AN_PoupsProxy.showMessage("Image Pick Rsult", "Succeeded, path: " + result.ImagePath);
            CardPicture = result.ImagePath;
            picturepreview.GetComponent<RawImage>().texture = result.Image;
        }
        else
        {
            AN_PoupsProxy.showMessage("Image Pick Rsult", "Failed");
        }

        // Unsubscribing here means each takepicture call is answered once by this handler.
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePicked;
    }

    /// <summary>
    /// Shows step 3 together with only the extra fields the chosen type needs: both status panels
    /// for type 4, the three secret-mission fields for type 5, and none for types 1 to 3.
    /// </summary>
    public void Openstep3()
    {
        step3panel.SetActive(true);
        switch (iconnumber)
        {
            case 1:
                statusPanel.SetActive(false);
                statusPanel2.SetActive(false);
                secret_mission_timePanel.SetActive(false);
                secret_mission_succesMessage.SetActive(false);
                secret_mission_failureMessage.SetActive(false);
                break;
            case 2:
                statusPanel.SetActive(false);
                statusPanel2.SetActive(false);
                secret_mission_timePanel.SetActive(false);
                secret_mission_succesMessage.SetActive(false);
                secret_mission_failureMessage.SetActive(false);
                break;
            case 3:
                statusPanel.SetActive(false);
                statusPanel2.SetActive(false);
                secret_mission_timePanel.SetActive(false);
                secret_mission_succesMessage.SetActive(false);
                secret_mission_failureMessage.SetActive(false);
                break;
            case 4:
                statusPanel.SetActive(true);
                statusPanel2.SetActive(true);
                secret_mission_timePanel.SetActive(false);
                secret_mission_succesMessage.SetActive(false);
                secret_mission_failureMessage.SetActive(false);
                break;
            case 5:
                statusPanel.SetActive(false);
                statusPanel2.SetActive(false);
                secret_mission_timePanel.SetActive(true);
                secret_mission_succesMessage.SetActive(true);
                secret_mission_failureMessage.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Adds or rewrites this card's element in saveCardData.xml. If the file is missing, it is
    /// first created from the saveCardData text resource, so the document has a root for cards to
    /// be appended to.
    /// </summary>
    private void saveCardEntry()
    {
        if (File.Exists(Application.persistentDataPath + "/saveCardData.xml"))
        {
            xmldoc = new XmlDocument();
            // With no resolver set, references to outside resources in the file are not fetched
            // while it is parsed.
            xmldoc.XmlResolver = null;
            string filePath = Application.persistentDataPath + "/saveCardData.xml";
            if (File.Exists(filePath))
            {
                xmldoc.LoadXml(File.ReadAllText(filePath));
            }
        }
        else
        {
            var file = File.Create(Application.persistentDataPath + "/saveCardData.xml");
            var xmlfile = (TextAsset)Resources.Load("saveCardData");
            file.Close();
            File.WriteAllText(Application.persistentDataPath + "/saveCardData.xml", xmlfile.text);
            xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(File.ReadAllText(Application.persistentDataPath + "/saveCardData.xml"));
        }

        string picturenumber;
        if (!edit)
        {
            // New cards are named from the counter that saveCard has just raised; for example, a
            // counter of 7 gives CC7.
            picturenumber = "CC" + cardcounter;
        }
        else
        {
            picturenumber = CardPicture;
        }
        XmlElement root = xmldoc.DocumentElement;
        string titel = TitleInput.text.ToString();
        string detail = DetailInput.text.ToString();

        if (!edit)
        {
            // The element name is lowercase cc<n>, while picture and languagevariable keep CC<n>.
            // The edit path and deleteCard lower-case the name to find it again, so CC7 becomes
            // //cards/cc7.
            XmlElement card = xmldoc.CreateElement("cc" + cardcounter);
            XmlElement element1 = xmldoc.CreateElement("string");
            element1.SetAttribute("level", levelnumber.ToString());
            CardPicture = "CC" + cardcounter;

            if (iconstring == String.Empty)
            {
                // When no card action is chosen it will select
                // action.
                iconstring = "Action";
            }

            // Attributes are set in a fixed order, and the edit branch rewrites them by index, so
            // this order and that one must stay the same.
            element1.SetAttribute("picture", CardPicture);
            element1.SetAttribute("icon", iconstring);
            element1.SetAttribute("languagevariable", picturenumber);
            element1.SetAttribute("id", cardcounter.ToString());
            element1.SetAttribute("isPro", ispro.ToString());
            element1.SetAttribute("Playertext", playercardString);
            element1.SetAttribute("DrinkingAmount", drinkingamountString);
            element1.SetAttribute("SmTime", smTime.ToString());
            element1.SetAttribute("SmFailure", smFailure);
            element1.SetAttribute("SmSucces", smSucces);
            // Written in lowercase because LoadAllCustomCards parses it with XmlConvert.ToBoolean,
            // which accepts true or false but not the True that bool.ToString gives.
            element1.SetAttribute("isUploaded", false.ToString().ToLower());
            element1.SetAttribute("Titel", titel);
            element1.SetAttribute("DetailText", detail);
            card.AppendChild(element1);
            root.AppendChild(card);
        }
        else
        {
            // Rewrites the existing card by attribute position, from index 0 (level) through 13
            // (DetailText), matching the order set in the add branch. id takes cardnumber from
            // editcustomCard and isUploaded goes back to false. If no element matches,
            // SelectSingleNode returns null and FirstChild throws.
            XmlNode node1 = xmldoc.SelectSingleNode("//cards/"
               + picturenumber.ToLower()).FirstChild;
            node1.Attributes[0].Value = levelnumber.ToString();
            node1.Attributes[1].Value = CardPicture.ToString();
            node1.Attributes[2].Value = iconstring.ToString();
            node1.Attributes[3].Value = picturenumber.ToString();
            node1.Attributes[4].Value = cardnumber.ToString();
            node1.Attributes[5].Value = ispro.ToString();
            node1.Attributes[6].Value = playercardString;
            node1.Attributes[7].Value = drinkingamountString;
            node1.Attributes[8].Value = smTime.ToString();
            node1.Attributes[9].Value = smFailure;
            node1.Attributes[10].Value = smSucces;
            node1.Attributes[11].Value = false.ToString().ToLower();
            node1.Attributes[12].Value = titel;
            node1.Attributes[13].Value = detail;
        }
        // Saves over the same file that was loaded, so the whole card list is rewritten each time.
        xmldoc.Save(Application.persistentDataPath + "/saveCardData.xml");
    }

    /// <summary>
    /// Removes every trace of a card named like CC7: its Head and body strings in the English
    /// section of Languages.xml, its cc7 element, its .CC7.png picture and its entries in every
    /// deck. It then rebuilds the list.
    /// </summary>
    public void deleteCard(string cardname)
    {
        //Delete Language <Cardname> and <CardnameHead> from Languages.xml


        XmlDocument doc = new XmlDocument();
        string language = Application.persistentDataPath + "/Languages.xml";
        XmlTextReader reader1 = new XmlTextReader(language);
        reader1.XmlResolver = null;
        doc.Load(reader1);
        XmlNodeList list = doc.SelectNodes("/languages/English/string[@name='" + cardname + "Head']");
        foreach (XmlNode node in list)
        {
            XmlNode parent = node.ParentNode;
            parent.RemoveChild(node);
        }
        XmlNodeList list2 = doc.SelectNodes("/languages/English/string[@name='" + cardname + "']");
        foreach (XmlNode node in list2)
        {
            XmlNode parent = node.ParentNode;
            parent.RemoveChild(node);
        }
        // The reader is closed before saving so that the file it holds open can be overwritten.
        reader1.Close();
        doc.Save(language);


        //Delede entry from xml and picture file

        XmlDocument doc2 = new XmlDocument();
        string savecarddata = Application.persistentDataPath + "/saveCardData.xml";
        XmlTextReader reader2 = new XmlTextReader(savecarddata);
        reader2.XmlResolver = null;
        doc2.Load(reader2);
        // The card is expected to exist. If it is absent, node2 is null and the next line throws
        // after Languages.xml has been saved but before the picture and deck entries are touched.
        XmlNode node2 = doc2.SelectSingleNode("//cards/" + cardname.ToLower());
        XmlNode parent2 = node2.ParentNode;
        parent2.RemoveChild(node2);
        reader2.Close();
        doc2.Save(savecarddata);
        // File.Delete does nothing when the picture is already gone.
        File.Delete(Application.persistentDataPath + "/." + cardname + ".png");
        updateDeckData(cardname, false);

        LoadAllCustomCards();
    }

    /// <summary>
    /// Collects the step 3 fields, then writes the picture, the card entry, deck membership and
    /// language strings in that order, and finally resets the UI and reloads the list. Each field
    /// read is guarded, so a type that lacks a field still saves with a default.
    /// </summary>
    public void saveCard()
    {
        try
        {
            playercardString = playercardText.text;
        }
        catch
        {
            playercardString = String.Empty;
            Debug.Log("no playerCardtext, this is expected exept for status cards");
        }
        try
        {
            drinkingamountString = drinkingAmountText.text;
        }
        catch
        {
            drinkingamountString = "0";
        }
        try
        {
            //convert minutes to seconds
            smTime = Convert.ToString(Int32.Parse(secret_mission_timeInput.text) * 60);
        }
        catch
        {
            smTime = "0";
        }
        try
        {
            smFailure = secret_mission_failureMessageInput.text;
        }
        catch
        {
            smFailure = String.Empty;
        }
        try
        {
            smSucces = secret_mission_succesMessageInput.text;
        }
        catch
        {
            smSucces = String.Empty;

        }
        string picturenumber;
        if (edit) {
            // In edit mode the existing picture name is reused, so the file and the entries are
            // overwritten in place.
            picturenumber = CardPicture;
        }
        else {
            // The counter is bumped and persisted before the picture is written, so the new card's
            // number and its file name ".CC<n>.png" come from the same value that saveCardEntry
            // and the language entries use next.
            cardcounter++;
            SavePlayerPrefsCardCounter();
            picturenumber = "CC" + cardcounter;
        }

        Texture2D texture2D = null;
        byte[] bytes = null;
        try
        {
            texture2D = picturepreview.GetComponent<RawImage>().texture as Texture2D;
            // The preview is copied through a temporary render texture and read back with
            // ReadPixels, so a texture that is not readable on the CPU can still be encoded to
            // PNG.
            RenderTexture renderTexture = RenderTexture.GetTemporary(texture2D.width, texture2D.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
            Graphics.Blit(texture2D, renderTexture);
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTexture;
            Texture2D readableTexture = new Texture2D(texture2D.width, texture2D.height);
            readableTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            readableTexture.Apply();
            // Restores the previously active render target and frees the temporary one before
            // encoding.
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(renderTexture);
            bytes = readableTexture.EncodeToPNG();
            Destroy(readableTexture);
            // Written as .CC<n>.png, for example .CC7.png, the name that LoadAllCustomCards and
            // the edit methods read back.
            File.WriteAllBytes(Application.persistentDataPath + Path.DirectorySeparatorChar + "." + picturenumber + ".png", bytes);
        }
        catch (Exception e)
        {
            // Any failure here, such as an empty preview, shows a message and returns before any
            // XML is written. For a new card the counter has already been raised and saved, so
            // that number simply has no entry.
            AndroidMessage.Create("Error", e.Message);
            return;
        }

        // This runs after the counter has already been incremented, so saveCardEntry sees the new
        // card's number; calling it earlier would reuse the previous card's name.
        saveCardEntry();
        // Only new cards join a deck; an edit keeps whatever deck membership the card already has.
        if (!edit)
        {
            updateDeckData(picturenumber, true);
        }

        // Save card text to language files
        translations = new System.Collections.Generic.List<Languages>();
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;

        string filePath = Application.persistentDataPath + Path.DirectorySeparatorChar + "Languages.xml";
        // If Languages.xml does not exist, the document stays empty and no strings are added.
        if (File.Exists(filePath))
        {
            doc.LoadXml(File.ReadAllText(filePath));
        }

        if (!edit)
        {
            // A new card gets a Head entry holding the title and a body entry holding the detail
            // under every child of /languages, for example CC7Head and CC7 in each language
            // section.
            XmlNodeList list = doc.SelectNodes("/languages");
            foreach (XmlNode node in list)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlElement element2 = doc.CreateElement("string");
                    element2.SetAttribute("name", "CC" + cardcounter + "Head");
                    element2.InnerText = TitleInput.text;
                    child.AppendChild(element2);
                    XmlElement element3 = doc.CreateElement("string");
                    element3.SetAttribute("name", "CC" + cardcounter);
                    element3.InnerText = DetailInput.text;
                    child.AppendChild(element3);
                }
            }
        }
        else
        {
            // An edit rewrites only the English strings; other languages keep the text written
            // when the card was created.
            XmlNodeList list = doc.SelectNodes("/languages/English/string[@name='" + picturenumber + "Head']");
            foreach (XmlNode node in list)
            {
                // Stored as plain text, as a new card's entries are.
                node.InnerText = TitleInput.text;
            }
            XmlNodeList list2 = doc.SelectNodes("/languages/English/string[@name='" + picturenumber + "']");
            foreach (XmlNode node in list2)
            {
                node.InnerText = DetailInput.text;
            }
        }

        doc.Save(filePath);

        //setup for next card creation
        step3panel.SetActive(false);
        closeAddCardPanel();
        LoadAllCustomCards();
        // Has the menu object's menuscript resize the viewport after the list has been rebuilt.
        GameObject.Find("menucontroller").GetComponent<menuscript>().rescaleViewPort();
    }

    /// <summary>
    /// Puts the card into the deck belongsToDeckNumber in DeckData.xml, or takes it out of every deck.
    /// </summary>
    private void updateDeckData(string cardname, bool add)
    {
        XmlDocument deckdoc = new XmlDocument();
        string path = GameDeckComposer.deckDataPath();
        deckdoc.LoadXml(File.ReadAllText(path));
        if (add)
        {
            XmlElement card = deckdoc.CreateElement("card");
            card.InnerText = cardname;
            // Finds the deck whose ID text equals belongsToDeckNumber and appends to the element
            // two siblings after that ID, so a deck must keep that element order; deck 2, for
            // example, matches ID text 2. If no deck matches, SelectSingleNode returns null and
            // this line throws.
            deckdoc.SelectSingleNode("/decks/deck/ID[text()='" + belongsToDeckNumber + "']").NextSibling.NextSibling.AppendChild(card);
        }
        else
        {
            // Removal matches card elements under any child of any deck, so a card listed in
            // several decks is taken out of all of them.
            foreach (XmlNode card in deckdoc.SelectNodes("/decks/deck/*/card[text()='" + cardname + "']"))
            {
                card.ParentNode.RemoveChild(card);
            }
        }
        deckdoc.Save(path);
    }

    public void SavePlayerPrefsCardCounter()
    {
        Debug.Log(cardcounter);
        // Saved under the same key that Awake reads, so numbering continues after a restart.
        PlayerPrefs.SetInt("cardcounter", cardcounter);
    }

    /// <summary>
    /// Loads an existing card into the editor and switches to edit mode. Title and detail come from
    /// the language components, and the card's Type string is mapped back to iconnumber, with
    /// Action as the fallback.
    /// </summary>
    public void editcustomCard(CardScript cs, Languagecomponent header, Languagecomponent body)
    {
        edit = true;
        // Reuses the level button handler so that the background and levelnumber match the card.
        onlevelbuttonclickevent(cs.CardLevel);
        TitleInput.text = header.objectname;
        DetailInput.text = body.objectname;
        cardnumber = cs.cardID;
        // Must be set before saveCard: in edit mode it names the picture file, the XML element and
        // the language keys to rewrite.
        CardPicture = cs.pictureNumber;
        switch (cs.Type)
        {
            case "Action":
                iconnumber = 1;
                break;
            case "Give Away":
                iconnumber = 2;
                break;
            case "Minigame":
                iconnumber = 3;
                break;
            case "Status":
                iconnumber = 4;
                break;
            case "Secret_Mission":
                iconnumber = 5;
                break;
            default:
                iconnumber = 1;
                break;
        }

        onIconSliderChanged();
        if (File.Exists(Application.persistentDataPath + "/." + cs.pictureNumber + ".png"))
        {
            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/." + cs.pictureNumber + ".png");
            // LoadImage resizes the 1x1 placeholder to the image's own size.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            picturepreview.GetComponent<RawImage>().texture = texture;
        }
    }

    /// <summary>
    /// Works like editcustomCard but takes title and detail from the CardScript itself, which
    /// LoadAllCustomCards fills from the Titel and DetailText attributes, and builds the picture
    /// path with the platform separator.
    /// </summary>
    public void editcustomCard2018(CardScript cs)
    {
        edit = true;
        onlevelbuttonclickevent(cs.CardLevel);
        TitleInput.text = cs.titel;
        DetailInput.text = cs.detail;
        cardnumber = cs.cardID;
        CardPicture = cs.pictureNumber;
        switch (cs.Type)
        {
            case "Action":
                iconnumber = 1;
                break;
            case "Give Away":
                iconnumber = 2;
                break;
            case "Minigame":
                iconnumber = 3;
                break;
            case "Status":
                iconnumber = 4;
                break;
            case "Secret_Mission":
                iconnumber = 5;
                break;
            default:
                iconnumber = 1;
                break;
        }

        onIconSliderChanged();
        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + "." + cs.pictureNumber + ".png"))
        {
            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + Path.DirectorySeparatorChar + "." + cs.pictureNumber + ".png");
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            picturepreview.GetComponent<RawImage>().texture = texture;
        }
    }
    /// <summary>
    /// Mirrors the toggle into ispro, which is written as the isPro attribute on the next save.
    /// </summary>
    public void OnProBoxChanged()
    {
        if (proToggle.isOn)
        {
            ispro = true;
        }
        else
        {
            ispro = false;
        }
    }

    /// <summary>
    /// Rebuilds the card list. It clears the viewport except for the add button, then looks up cc1
    /// through cc&lt;cardcounter&gt; in saveCardData.xml and instantiates one card prefab for each
    /// element it finds. Numbers of deleted cards find no node and are skipped.
    /// </summary>
    public void LoadAllCustomCards()
    {
        String level = String.Empty;
        String icon = String.Empty;
        String languageVariableName = String.Empty;
        int id = 0;
        Boolean isUploaded = false;
        int smTime = 0;
        String smSucces = String.Empty;
        String smFailure = String.Empty;
        string titel = String.Empty;
        string detail = String.Empty;
        int i = 1;

        // Enumerating the viewport's Transform visits its direct children; Destroy takes effect at
        // the end of the frame.
        foreach (Transform child in viewport.GetComponentInChildren<Transform>())
        {
            if (!child.name.Equals("AddCardButton(Editor)"))
            {
                Destroy(child.gameObject);
            }
        }

        String filePath = Application.persistentDataPath + Path.DirectorySeparatorChar + "saveCardData.xml";
        if (File.Exists(filePath))
        {
            xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            if (File.Exists(filePath))
            {
                xmldoc.LoadXml(File.ReadAllText(filePath));
                // i starts at 1 and stops at cardcounter, so a card numbered above the saved
                // counter is never shown.
                for (; i <= cardcounter; i++)
                {
                    XmlNodeList nodelist = xmldoc.SelectNodes("/cards/cc" + i);
                    foreach (XmlNode node in nodelist)
                    {
                        if (node.HasChildNodes)
                        {
                            // Values go into locals declared outside the loops, so when an element
                            // has several children the last child's attributes are used.
                            foreach (XmlNode childnode in node.ChildNodes)
                            {
                                languageVariableName = childnode.Attributes["languagevariable"].Value;
                                level = childnode.Attributes["level"].Value;
                                // This overwrites the CardPicture field, so after a reload it
                                // holds the last card's picture.
                                CardPicture = childnode.Attributes["picture"].Value;
                                icon = childnode.Attributes["icon"].Value;
                                id = XmlConvert.ToInt32(childnode.Attributes["id"].Value);
                                isUploaded = XmlConvert.ToBoolean(childnode.Attributes["isUploaded"].Value);
                                smTime = XmlConvert.ToInt32(childnode.Attributes["SmTime"].Value);
                                smFailure = childnode.Attributes["SmFailure"].Value;
                                smSucces = childnode.Attributes["SmSucces"].Value;
                                detail = childnode.Attributes["DetailText"].Value;
                                titel = childnode.Attributes["Titel"].Value;
                            }
                        }
                        GameObject temp;
                        temp = Instantiate(cardPrefab);
                        temp.transform.SetParent(viewport, false);
                        CardScript tempCardScript = temp.GetComponent<CardScript>();
                        // XmlConvert.ToInt32 throws on an empty or non-numeric level, which stops
                        // the rest of the reload.
                        tempCardScript.CardLevel = XmlConvert.ToInt32(level);
                        tempCardScript.Type = icon;
                        tempCardScript.cardID = id;
                        tempCardScript.pictureNumber = CardPicture;
                        tempCardScript.isuploaded = isUploaded;
                        tempCardScript.smTime = smTime;
                        tempCardScript.smSucces = smSucces;
                        tempCardScript.smFailure = smFailure;
                        tempCardScript.titel = titel;
                        tempCardScript.detail = detail;

                        // Walks the prefab's direct children by name and fills each part: the
                        // background by level, the header and body text, the icon by type, and the
                        // picture from file.
                        foreach (Transform child in temp.GetComponentInChildren<Transform>())
                        {
                            if (child.name == "BackgroundCard")
                            {
                                GameObject tempGameObject = child.gameObject;
                                switch (tempCardScript.CardLevel)
                                {
                                    case 1:
                                        tempGameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Green");
                                        break;
                                    case 2:
                                        tempGameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Blue");
                                        break;
                                    case 3:
                                        tempGameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Yellow");
                                        break;
                                    case 4:
                                        tempGameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Red");
                                        break;
                                    case 5:
                                        tempGameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Extreme");
                                        break;
                                }
                            }
                            else if (child.name == "Header")
                            {
                                // child.parent is the card itself, so this searches the card's
                                // children for HeaderPanel and sets the first Text inside it.
                                foreach (Transform childChild in child.parent.GetComponentInChildren<Transform>())
                                {
                                    if (childChild.name == "HeaderPanel")
                                    {
                                        childChild.gameObject.GetComponentInChildren<Text>().text = titel;
                                    }
                                }
                            }
                            else if (child.name == "Body")
                            {
                                foreach (Transform childChild in child.parent.GetComponentInChildren<Transform>())
                                {
                                    if (childChild.name == "TextPanel")
                                    {
                                        childChild.gameObject.GetComponentInChildren<Text>().text = detail;
                                    }
                                }
                            }

                            else if (child.name == "IconPanel")
                            {
                                child.GetComponent<Image>().sprite = null;
                                if (icon.Equals("Give Away"))
                                {
                                    child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("give away");
                                }
                                else if (icon.Equals("Action"))
                                {
                                    child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("action");
                                }
                                else if (icon.Equals("Status"))
                                {
                                    child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("status");
                                }
                                else if (icon.Equals("Minigame"))
                                {
                                    child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("group");
                                }
                                else if (icon.Equals("Secret_Mission"))
                                {
                                    child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Secret_Mission");
                                }
                            }
                            else if (child.name == "ImageMask")
                            {
                                // The picture path is built from the loop index i, for example
                                // .CC7.png for cc7, not from the picture attribute.
                                if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + ".CC" + i + ".png"))
                                {
                                    byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + Path.DirectorySeparatorChar + ".CC" + i + ".png");
                                    Texture2D texture = new Texture2D(1, 1);
                                    texture.LoadImage(bytes);
                                    child.GetComponent<RawImage>().texture = texture;
                                }
                                else
                                {
                                    AndroidMessage.Create("Error", "Image NOT FUCKING FOUND");
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    public void openOnlinePanel()
    {
        onlinePanel.SetActive(true);
    }
}
