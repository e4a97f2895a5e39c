/*
 * Each bar button, when clicked, hides every object tagged MainMenuPlayer and shows the player
 * stored at its connectedTo index in the bar's list. It then marks itself as the one highlighted
 * button.
 */
using UnityEngine.UI;
using UnityEngine;

public class ProgresButtonScript : MonoBehaviour {

    public int connectedTo;
    [SerializeField]
    private bool isactive;
    
	// Use this for initialization
	void Start () {
        Button btn = this.gameObject.GetComponent<Button>();
        // The lambda reads connectedTo when the click happens, so a value set after Start still
        // applies.
        btn.onClick.AddListener(() =>
        {
            TaskOnClick(connectedTo);
        });
        // Each button highlights itself when it starts, so the last button to start stays
        // highlighted until a click.
        highlight();
    }

    void TaskOnClick(int playernumber)
    {
        Debug.Log("CLICKED");
        GameObject[] MainmenuPlayers = GameObject.FindGameObjectsWithTag("MainMenuPlayer");

        // Hides all Players from the Main Menu
        foreach (var player in MainmenuPlayers)
        {
            player.SetActive(false);
        }

        GameObject ToBeShownPlayer = GameObject.Find("progressionbar").GetComponent<ProgresBarScript>().PlayerObjectsList[playernumber];
        // Shows desired player from the Main Menu 
        ToBeShownPlayer.SetActive(true);

        highlight();


    }

    void highlight()
    {
        // Every child of the bar needs a ProgresButtonScript and an Image, or this loop throws.
        foreach (Transform child in GameObject.Find("progressionbar").transform)
        {
            child.GetComponent<ProgresButtonScript>().setIsActive(false);
            child.GetComponent<Image>().color = new Color32(0, 0, 0, 225);
        }
        setIsActive(true);
        this.gameObject.GetComponent<Image>().color = new Color32(127, 62, 62, 225);
    }

    public void setIsActive(bool active)
    {
        isactive = active;
    }
}
