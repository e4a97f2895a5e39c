using UnityEngine;

/// <summary>
/// Keeps the ad progress: the commercial rounds and Commercialscript's counter survive a restart.
/// </summary>
public class unlocker : MonoBehaviour
{
    public int commercialround;

    void Start()
    {
        commercialround = PlayerPrefs.GetInt("commercialround");
        Commercialscript.counter = PlayerPrefs.GetInt("commercialcounter");
    }

    public void save()
    {
        PlayerPrefs.SetInt("commercialround", commercialround);
        PlayerPrefs.SetInt("commercialcounter", Commercialscript.counter);
    }
}
