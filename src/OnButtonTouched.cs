/*
 * Switches a UI button's Image sprite on press and release, calling Vibrator.Vibrate(60) on press
 * and toggling a child Gradient; separate methods show or hide the assigned panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnButtonTouched : MonoBehaviour
{
    public Sprite pressed_sprite, unpressed_Sprite;
    private Image image;

    public GameObject panel;

    public void onbuttonPressed()
    {
        image = gameObject.GetComponent<Image>();
        image.sprite = pressed_sprite;
        Vibrator.Vibrate(60);
       
        // A missing child Gradient or Text throws here and is swallowed, so the sprite swap still
        // holds.
        try
        {
            gameObject.GetComponentInChildren<UnityEngine.UI.Gradient>().enabled = false;
            Text text = gameObject.GetComponentInChildren<Text>();
            text.color = Color.black;
            
        }
        catch { }
    }

    /// <summary>
    /// The text color set to black on press is not restored here.
    /// </summary>
    public void onbuttonReleased()
    {
        image = gameObject.GetComponent<Image>();
        image.sprite = unpressed_Sprite;
        try
        {
            gameObject.GetComponentInChildren<UnityEngine.UI.Gradient>().enabled = true;
        }
        catch { Debug.Log("sint"); }
        
    }

    public void OpenPanel()
    {
        panel.SetActive(true);
    }
    public void ClosePanel()
    {
        panel.SetActive(false);
    }

}
