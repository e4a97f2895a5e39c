/*
 * Maintains the card list that GameController draws from and removes cards from. getCardsFromDeck
 * reads DeckData.xml, finds the deck by its ID, and for each listed card id creates a custom card
 * and fills it from saveCardData.xml through loadCardXMLData. composeStockDeck later replaces the
 * list with every object tagged Card. Both XML files are read from the persistent data folder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using System.Xml;

public class GameDeckComposer : MonoBehaviour
{
    private int maxComposePerTurn = 4;
    private int maxCreatedCustomCards;
    private int cardCounter = 1;
    public GameObject customcardPrefab;
    public List<GameObject> cardlist;
    private int deckID;
    // Use this for initialization
    void Start()
    {
        maxCreatedCustomCards = PlayerPrefs.GetInt("cardcounter");
        

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void composeStockDeck()
    {
            playerselectionscriptv2 playerselection = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerselectionscriptv2>();


            

            // A new list is assigned, so whatever the list held before is dropped from it and only
            // tagged cards remain.
            cardlist = new List<GameObject>();
            GameObject[] cards = GameObject.FindGameObjectsWithTag("Card");


            foreach (GameObject card in cards) {

                cardlist.Add(card);
            }
    }

   

    public void getCardsFromDeck(int deckID) {

        XmlDocument xmldoc = new XmlDocument();

        string path = deckDataPath();
        if (File.Exists(path)) {
            xmldoc.LoadXml(File.ReadAllText(path));

            // For deckID 3 the query is /decks/deck/ID[text()='3']. The matching ID element must
            // exist and must be followed by two sibling elements, the second listing card ids as
            // children; otherwise deck or a sibling is null.
            XmlNode deck = xmldoc.SelectSingleNode("/decks/deck/ID[text()='" + deckID + "']");

            XmlNode sibling = deck.NextSibling;

            XmlNode sibling2 = sibling.NextSibling;

            XmlNodeList cards = sibling2.ChildNodes;

            foreach(XmlNode cardID in cards) {
                GameObject card = Instantiate(customcardPrefab);

                // Card ids are lowercased because they are used as element names under /cards in
                // saveCardData.xml.
                loadCardXMLData(card, cardID.InnerText.ToLower());

                cardlist.Add(card);

               
                
            }

        } else {
            throw new IOException("The File is Corrupted");
        }
        
    }


    /// <summary>
    /// DeckData.xml in the data folder, copied from the bundled DeckData resource on first use.
    /// </summary>
    public static string deckDataPath() {
        string path = Application.persistentDataPath + "/DeckData.xml";
        if (!File.Exists(path)) {
            File.WriteAllText(path, ((TextAsset)Resources.Load("DeckData")).text);
        }
        return path;
    }

    /// <summary>
    /// Fills the card's CardScript, language keys and picture from /cards/&lt;cardid&gt;. When the
    /// card element has several children, each one overwrites the values, so the last child wins;
    /// any missing attribute makes Attributes[...] null.
    /// </summary>
    public void loadCardXMLData(GameObject card, string cardid) {
        Debug.Log("cardid =" + cardid);
        string level = string.Empty;
        string type = string.Empty;
        string pro = string.Empty;
        string cardexplanation = string.Empty;
        string drinkamount = string.Empty;
        string picturenumber = string.Empty;
        string smtime = string.Empty;
        string smfailure = string.Empty;
        string smsuccess = string.Empty;
        string title = string.Empty;
        string detailText = string.Empty;
        string languageVariable = string.Empty;

        // Without saveCardData.xml the card is left untouched.
        string path = Application.persistentDataPath + "/saveCardData.xml";
        if (File.Exists(path)) {
            XmlDocument xmldoc = new XmlDocument();
            if (File.Exists(path)) {
                xmldoc.LoadXml(File.ReadAllText(path));

                XmlNodeList cardNodes = xmldoc.SelectNodes("/cards/" + cardid);

                foreach (XmlNode cardNode in cardNodes) {
                    if (cardNode.HasChildNodes) {
                        foreach (XmlNode item in cardNode.ChildNodes) {


                            languageVariable = item.Attributes["languagevariable"].Value;
                            level = item.Attributes["level"].Value;
                            type = item.Attributes["icon"].Value;
                            pro = item.Attributes["isPro"].Value.ToLower();
                            cardexplanation = item.Attributes["Playertext"].Value;

                            drinkamount = item.Attributes["DrinkingAmount"].Value;
                            picturenumber = item.Attributes["picture"].Value;
                            smtime = item.Attributes["SmTime"].Value;
                            smfailure = item.Attributes["SmFailure"].Value;
                            smsuccess = item.Attributes["SmSucces"].Value;
                            title = item.Attributes["Titel"].Value;
                            detailText = item.Attributes["DetailText"].Value;
                            print(languageVariable);



                        }
                    }
                }
                var cardscript = card.GetComponent<CardScript>();


                // If no card element matched, level and smtime are still empty, and
                // XmlConvert.ToInt32 throws FormatException.
                cardscript.CardLevel = System.Xml.XmlConvert.ToInt32(level);
                cardscript.Type = type;
                // XmlConvert.ToBoolean accepts only true, false, 1 or 0, which is why pro was
                // lowercased when read.
                cardscript.pro = System.Xml.XmlConvert.ToBoolean(pro);
                cardscript.cardexplanation = cardexplanation;
                cardscript.smTime = System.Xml.XmlConvert.ToInt32(smtime);
                cardscript.pictureNumber = picturenumber;
                cardscript.smSucces = smsuccess;
                cardscript.smFailure = smfailure;
                cardscript.titel = title;
                cardscript.detail = detailText;




                // The picture step sits inside this loop, so it runs once for each direct child of
                // the card.
                foreach (Transform item in card.GetComponentInChildren<Transform>()) {
                    if (item.name == "Header") {
                        // The static type is Languagecomponent, so this sets that class's own tag
                        // field rather than the GameObject tag. Header keys get a Head suffix,
                        // while Body uses the bare languageVariable.
                        item.GetComponent<Languagecomponent>().tag = languageVariable + "Head";
                        item.GetComponent<Languagecomponent>().changelanguage();
                    }
                    else if (item.name == "Body") {
                        item.GetComponent<Languagecomponent>().tag = languageVariable;
                        item.GetComponent<Languagecomponent>().changelanguage();
                    }
                    // A picturenumber of 7 gives a file named .7.png in the data folder.
                    string path2 = Application.persistentDataPath + "/." + picturenumber + ".png";
                    if (File.Exists(path2)) {
                        
                        var bytes = File.ReadAllBytes(path2);
                        // The 1x1 size is a placeholder, because LoadImage resizes the texture to
                        // the decoded image. The sprite has a centred pivot and 100 pixels per
                        // unit.
                        Texture2D texture = new Texture2D(1, 1);
                        texture.LoadImage(bytes);
                        Rect rect = new Rect(0, 0, texture.width, texture.height);
                        card.GetComponent<Image>().sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100.0f);
                    }
                    else {
                        AndroidMessage.Create("Error", "File not found");
                    }


                }
            }
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy; GameController removes drawn cards from it
    /// directly.
    /// </summary>
    public List<GameObject> getCardlist {
        get { return this.cardlist; }
    }


}
