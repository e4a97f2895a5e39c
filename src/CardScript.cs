using UnityEngine;

/// <summary>
/// Plain data holder for one card; fields are set from the inspector or by other scripts.
/// </summary>
public class CardScript : MonoBehaviour
{
    /// <summary>
    /// Static, so one shared reference across all instances; nothing shown assigns it.
    /// </summary>
    public static CardScript card;

    //The ID of the card
    public int cardID;

    /// <summary>
    /// Compared against progress elsewhere; no range is enforced here.
    /// </summary>
    public int CardLevel;

    //The explanation of the card.
    public string cardexplanation;

    //How much a player needs to drink after this card gets skipped.
    public int DrinkingAmount;

    //The type of the card, can be Personality, balance, rythm or stamina.
    public string Type;//Personality, Balance, Rythm, Stamina

    //Wether or not the card is for the pro pack.
    public bool pro;

    //For shower cards, how many rounds should pass for this card to show up again.
    public int LastRounds;

    //Wether or not this card is unlocked based on level.
    public bool unlocked;

    //The shower text if the card has a shower mode.
    public string showertext;

    public string pictureNumber;

    //If this card is already uploaded you will not be able to change the data anymore.
    public bool isuploaded;

    public bool isdeckEnabled;

    /// <summary>
    /// Stored as an int with no unit shown.
    /// </summary>
    public int smTime;

    public string smSucces;

    public string smFailure;

    public string titel;

    public string detail;
}
