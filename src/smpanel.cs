using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel that opens when a secret mission's time has run out.
/// </summary>
public class smpanel : MonoBehaviour
{
    public Text objectiveText;
    public Text playerNameText;
    public Text failureText;
    public Text succesText;

    public void setText(string objective, string playername, string failuremessage, string succesMessage)
    {
        objectiveText.text = objective;
        playerNameText.text = playername;
        failureText.text = failuremessage;
        succesText.text = succesMessage;
    }
}
