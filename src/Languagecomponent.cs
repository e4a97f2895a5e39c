/*
 * Replaces its Text with the translation whose key equals tag, using the LanguageManager on the
 * menucontroller object.
 */
using System.Net.NetworkInformation;

using UnityEngine;
using UnityEngine.UI;

public class Languagecomponent : MonoBehaviour {

    public string tag;
    public string objectname;
    public LanguageManager lg;

    void Start() {
        
        this.changelanguage();

    }

    public void changelanguage() {
        // Any failure, such as no menucontroller, is caught and only logged; a missing Text is
        // ignored by the inner catch.
        try {
            GameObject menucontrollerObject = GameObject.Find("menucontroller");
            lg = menucontrollerObject.GetComponent<LanguageManager>();
            // init re-reads the language file and rebuilds the list on every call.
            lg.init();
            foreach (Languages item in lg.translations) {
                if (item.key == tag) {
                    this.objectname = item.text;
                    try {
                        gameObject.GetComponent<Text>().text = this.objectname;
                    } catch { }
                }
            }
        } catch { Debug.Log("these are the custom cards in the main game."); }

    }

}
