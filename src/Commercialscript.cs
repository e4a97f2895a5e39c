/*
 * Shows an ad when the button is pressed and counts finished views in a static counter shared by
 * every instance; once the count reaches countercap, it raises commercialround on the unlocker and
 * restarts from zero. The unlocker is saved after each finished ad.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Commercialscript : MonoBehaviour {

    public Text counternumber;
    public static int counter;
    public static int countercap = 5;
    public Text Countertext;
    public GameObject Unlocker;
    public unlocker unlockscript;


    // Use this for initialization
    void Start () {
        Advertisement.Initialize("YOUR_GAME_ID", true);

        unlockscript = Unlocker.GetComponent<unlocker>();
	}
	
	// Update is called once per frame
	void Update () {


	}

    public void commercialbuttonpressed(){

            try
            {
                ShowAd();
            }
            catch
            {
                Debug.Log("Something went wrong with the commercial");
            }
        }


    public void ShowAd(string zone = "")
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackHandler;

        // If no ad is ready, nothing is shown and the callback never runs, so the count stays
        // unchanged.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }

    void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                counter++;
            // The labels and the round check only run when counternumber is set. With a cap of 5,
            // counter goes from 4 to 5, the label shows 5 and the text says 0 to go, then
            // NewCommercialRound raises the round and resets counter to 0.
            if (counternumber != null)
            {
                counternumber.text = "" + counter;
                Countertext.text = countercap - counter + " commercials to go for a new card";
                NewCommercialRound();
            }
                unlockscript.save();
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                break;
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                break;
        }
    }

    public void NewCommercialRound()
    {
        if (counter >= countercap)
        {
            unlockscript.commercialround = unlockscript.commercialround + 1;
            counter = 0;
        }

    }


}
