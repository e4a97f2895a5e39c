using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game panel of one player: name, photo, statuses and running secret missions.
/// </summary>
public class Player : MonoBehaviour
{
    public RawImage playerPhoto;
    public Text playerNameText;
    public Text secretMissionsText;
    public GameObject thumb;

    public string playerName;
    public int age;
    public bool female;

    public List<PlayerStatus> playerstatusList = new List<PlayerStatus>();
    public List<SecretMission> smList = new List<SecretMission>();

    public void assignVariables()
    {
        playerNameText.text = playerName;
    }

    public void deactivateThumb()
    {
        thumb.SetActive(false);
    }

    public void activateThumb()
    {
        thumb.SetActive(true);
    }

    /// <summary>
    /// Writes the positive statuses to the game's Pros text and the others to Cons. Each turn of
    /// this player counts one round off every status; one that has run out is dropped.
    /// </summary>
    public void getallstatus()
    {
        GameController gameController = GameObject.Find("GameController").GetComponent<GameController>();
        gameController.pro = string.Empty;
        gameController.con = string.Empty;

        foreach (PlayerStatus status in playerstatusList.ToArray())
        {
            if (status.lastsHowManyRounds <= 0)
            {
                playerstatusList.Remove(status);
                continue;
            }
            if (status.ispositive)
            {
                gameController.pro += status.statuscontext + "\n";
            }
            else
            {
                gameController.con += status.statuscontext + "\n";
            }
            status.lastsHowManyRounds--;
        }

        gameController.Pros.text = gameController.pro;
        gameController.Cons.text = gameController.con;
    }

    public void getSecretMissions()
    {
        secretMissionsText.text = string.Empty;
        foreach (SecretMission secretMission in smList)
        {
            if (secretMission.isactive)
            {
                secretMissionsText.text += secretMission.Objective + "\n";
            }
        }
    }
}
