/*
 * Hides its own GameObject when the helper panel is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
public class HelperScript : MonoBehaviour
{


    public void HelperpanelPressed()
    {
        this.gameObject.SetActive(false);
    }



    




}
