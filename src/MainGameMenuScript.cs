using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainGameMenuScript : MonoBehaviour
{
 
    public GameObject menu;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Unity maps the Android back button to Escape. It only opens the menu, and ReturnToGame
        // closes it.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            menu.SetActive(true);
        }
    }

    public void ReturnToGame()
    {
        menu.SetActive(false);
    }

    public void Quit()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }
}
