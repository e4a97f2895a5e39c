using UnityEngine;
using UnityEngine.UI;
using Path = System.IO.Path;
using File = System.IO.File;

public class DeckController : MonoBehaviour {

    // Use this for initialization
    void Start () {
	   
	}
	
	// Update is called once per frame
	void Update () {
	}
}
