/*
 * Counts a secret mission down in one-second steps, then opens the given panel and fills it
 * through smpanel.setText with the objective, player name and messages.
 */
using UnityEngine;
using System.Collections;

public class SecretMission : MonoBehaviour {

    public string Objective;
    public float time;
    public string succesMessage;
    public string failuremessage;
    public int number;

    public GameObject SecretMissionPanel;

    public bool isactive = true;
    public bool isnew = true;
    
    public void StartTimer(string player,GameObject smpanel)
    {
        SecretMissionPanel = smpanel;
        StartCoroutine(Countdown(player, smpanel));
    }

    public IEnumerator Countdown(string player,GameObject smpanel)
    {
        // time drops by one after each one-second wait, so 2.5 waits three times and ends at -0.5.
        // At 0 or below, the panel opens inside the StartCoroutine call itself.
        while (time > 0)
        {
            Debug.Log("Countdown: " + time);
            yield return new WaitForSeconds(1.0f);
            time--;
        }

        OpenSecretMissionPanel(player, smpanel);

        isactive = false;
    }

    private void OpenSecretMissionPanel(string playername,GameObject smPanel)
    {
        smPanel.SetActive(true);
        smpanel sms = smPanel.GetComponent<smpanel>();
        sms.setText(this.Objective,playername,this.failuremessage,this.succesMessage);
    }

}
