/*
 * Loads the translation pairs for one language from Languages.xml in the data folder, creating
 * that file from the bundled Languages resource if it does not exist. init picks the source and
 * then calls changelanguage, which rebuilds translations from the element named by sublanguage.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;



using UnityEngine;

public class LanguageManager : MonoBehaviour {
    private XmlDocument xmldoc;

    public string sublanguage = "English";
    public List<Languages> translations = new List<Languages>();
    private TextAsset textAsset;
    private bool firstload;

    void Awake() {
        this.init();
    }

    public void init() {
        if (File.Exists(Application.persistentDataPath + "/Languages.xml")) {
            xmldoc = new XmlDocument();

            string path = Application.persistentDataPath + "/Languages.xml";
            if (File.Exists(path)) {
                xmldoc.LoadXml(File.ReadAllText(path));
            }
        }
        else {
            FileStream file = File.Create(Application.persistentDataPath + "/Languages.xml");

            this.textAsset = Resources.Load("Languages") as TextAsset;
            // File.Create leaves a handle open, so it must be closed before WriteAllText writes to
            // the same path.
            file.Close();
            File.WriteAllText(Application.persistentDataPath + "/Languages.xml", textAsset.text);
            // firstload makes changelanguage parse the bundled text, since xmldoc was never loaded
            // in this branch.
            this.firstload = true;

        }
        this.changelanguage();
    }

    public void changelanguage() {
        // A new list on each call keeps repeated init calls from duplicating entries.
        translations = new List<Languages>();
        if (firstload) {
            xmldoc = new XmlDocument();
            this.xmldoc.LoadXml(textAsset.text);
        }
        // "English" gives /languages/English; in each child, the name attribute becomes the key
        // and the inner XML becomes the text.
        XmlNodeList languageList = xmldoc.SelectNodes("/languages/" + this.sublanguage);
        foreach (XmlNode level in languageList) {
            foreach (XmlNode key in level) {
                string attribute = key.Attributes["name"].Value;
                string texttodisplay = key.InnerXml;
                Languages language = new Languages();
                language.key = attribute;
                language.text = texttodisplay;

                this.translations.Add(language);


            }
        }
    }
}
