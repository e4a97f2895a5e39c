using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One deck of the card server as OnlineScript lists it.
/// </summary>
public class OnlineDeck : MonoBehaviour
{
    public string deckname;
    public int id;
    public int amountOfCards;
    public Text deckNameText;
    public Text AmountOfCardsText;
}
