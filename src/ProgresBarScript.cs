/*
 * Keeps the player objects in creation order and adds one button per player under this bar; each
 * button gets an id that it later uses as an index into that list.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ProgresBarScript : MonoBehaviour
{

    public GameObject progressButton;
    public List<GameObject> PlayerObjectsList = new List<GameObject>();

    public void CreateNewProgressButton(GameObject player, int playerid)
    {

        PlayerObjectsList.Add(player);
        GameObject newButton = Instantiate(progressButton);
        newButton.transform.SetParent(gameObject.transform, false);
        // playerid must equal this player's position in PlayerObjectsList, because a click looks
        // the player up by that index.
        newButton.GetComponent<ProgresButtonScript>().connectedTo = playerid;
    }


    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
