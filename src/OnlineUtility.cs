/*
 * Toggles a card editor panel and saves the card it holds to local storage. saveCard takes the
 * next card number from the scene's CardEditor and appends the card's fields to saveCardData.xml,
 * which is created from a Resources template on first use. It then writes the card picture as a
 * PNG and adds header and body strings for that number to every language in Languages.xml. Only
 * after all files are written does it store the new counter and make CardEditor reload its custom
 * cards. enlarge stretches this object across its root.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class OnlineUtility : MonoBehaviour
{

    public GameObject picture;
    public Text HeaderText;
    public Text BodyText;
    /// <summary>
    /// Holds saveCardData.xml while saveCard edits it; it is replaced on every save.
    /// </summary>
    XmlDocument xmldoc;
    public GameObject util;

    public void OpenUtility()
    {
        if (util.activeSelf == false)
        {
            util.SetActive(true);
        }
        else {
            util.SetActive(false);
        }

    }

    public void enlarge ()
    {
        // Reparenting to the root moves the object out of its current parent, so the 0..1 anchors
        // below stretch it across the root.
        gameObject.transform.SetParent(gameObject.transform.root);
        gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
    }


    //deze functie zorgt voor het opslaan van een card
    //het wordt opgeslag in de SaveCardData.xml
    //de naam van de kaard blijft hetzelfde dus eerst moet de naam worden opgehaalt uit de save data xml
    //hoe werkt trouwens deze functie
    //1-> eerst pakt hij de huidige card counter uit de Card editor
    //2-> hij checked of de xml bestaat zoniet, hij maakt het aan
    //3-> hij kijkt naar file , zitten er huidige teksten in van cards, zoniet dan maakt hij die gelijk aan
    //4-> hij pakt de cccount uit de cardeditor, die hoort i +1 omdat hij anders deze overschrijft
    //5-> voor de OnlineDatabase
    //vanaf hier is de file goed gesetupt

    //nu pakt hij ook de picture-> concert in string van app naar hard drive systeem
    public void saveCard()
    {
        int cccount = GameObject.Find("DeckEditor").GetComponent<CardEditor>().GetCardCounter();
        Debug.Log("CC save " + cccount);
        // The stored counter is the last number used, so one is added: 4 becomes 5, giving element
        // cc5, picture name CC5 and language keys CC5Head and CC5.
        cccount++; //hiermee pakt hij gelijk het volgende object op masr is niet opgeslagen in playerprefs!

        CardScript cardScript = gameObject.GetComponent<CardScript>();

        if (File.Exists(Application.persistentDataPath + "/saveCardData.xml"))
        {
            xmldoc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while loading.
            xmldoc.XmlResolver = null;
            string path = (Application.persistentDataPath + "/saveCardData.xml");

            if (File.Exists(path))
                xmldoc.LoadXml(File.ReadAllText(path));
        }
        else {

            // On first save the file is created and filled with the saveCardData template from
            // Resources, so the document has a root element to append to.
            FileStream fileNew = File.Create(Application.persistentDataPath + "/saveCardData.xml");
            var xmlfile = (TextAsset)Resources.Load("saveCardData");
            fileNew.Close();

            File.WriteAllText((Application.persistentDataPath + "/saveCardData.xml"), xmlfile.text);
            xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;

            xmldoc.LoadXml(File.ReadAllText(Application.persistentDataPath + "/saveCardData.xml"));
        }

        string cardName = "CC" + cccount;

        var root = xmldoc.DocumentElement;
        // Each card gets its own element named after its number, holding one string element whose
        // attributes carry every field; isUploaded always starts as false.
        XmlElement card = xmldoc.CreateElement("cc" + cccount);
        XmlElement element1 = xmldoc.CreateElement("string");
        element1.SetAttribute("level", "" + cardScript.CardLevel);

        //save the location of the picture
        string namePath = "CC" + cccount;
        element1.SetAttribute("picture", namePath);
        element1.SetAttribute("icon", cardScript.Type);

        //language + next
        element1.SetAttribute("languagevariable", cardName);
        element1.SetAttribute("id", cccount.ToString());
        element1.SetAttribute("isPro", cardScript.pro.ToString());
        element1.SetAttribute("Playertext", cardScript.showertext);
        element1.SetAttribute("DrinkingAmount", cardScript.DrinkingAmount.ToString());
        element1.SetAttribute("SmTime", cardScript.smTime.ToString());
        element1.SetAttribute("SmFailure", cardScript.smFailure);
        element1.SetAttribute("SmSucces", cardScript.smSucces);
        element1.SetAttribute("isUploaded", false.ToString().ToLower());
        element1.SetAttribute("Titel", cardScript.titel);
        element1.SetAttribute("DetailText", cardScript.detail);

        card.AppendChild(element1);
        root.AppendChild(card);

        xmldoc.Save(Application.persistentDataPath + "/saveCardData.xml");


        //aja dit stuk conterteerd een image dat com niet in een xml bestand kan terwijl hij wel uit een asset kan!!
        Texture2D image  = picture.GetComponent<RawImage>().texture as Texture2D;
        byte[] bytes = image.EncodeToPNG();
        // The picture is saved next to the XML as '.' plus the card name, for example .CC5.png;
        // the RawImage texture must be a Texture2D.
        File.WriteAllBytes(Application.persistentDataPath + "/." + cardName + ".png", bytes);


        //deze werkt
        XmlDocument xmldoc2 = new XmlDocument();
        xmldoc2.XmlResolver = null;
        string path2 = (Application.persistentDataPath + "/Languages.xml");
        // Languages.xml must already exist in persistent storage; unlike saveCardData.xml it is
        // not created here, and ReadAllText throws if it is missing.
        xmldoc2.LoadXml(File.ReadAllText(path2));

        XmlNodeList nodes2 = xmldoc2.SelectNodes("/languages");
        foreach (XmlNode node in nodes2)
        {
            // Every child of the languages root gets the same two strings, the header under
            // CC<n>Head and the body under CC<n>.
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlElement element2 = xmldoc2.CreateElement("string");
                element2.SetAttribute("name", "CC" + cccount + "Head");
                element2.InnerText = HeaderText.text;
                child.AppendChild(element2);

                XmlElement element3 = xmldoc2.CreateElement("string");
                element3.SetAttribute("name", "CC" + cccount);
                element3.InnerText = BodyText.text;
                child.AppendChild(element3);

            }
        }

        xmldoc2.Save(path2);


        AndroidMessage.Create("Succes", "the card has been saved");

        //setting the new cardcounter number
        GameObject.Find("DeckEditor").GetComponent<CardEditor>().SetCardCounter(cccount);
        GameObject.Find("DeckEditor").GetComponent<CardEditor>().SavePlayerPrefsCardCounter();
        GameObject.Find("DeckEditor").GetComponent<CardEditor>().LoadAllCustomCards();



    }
}
