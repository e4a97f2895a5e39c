/*
 * Stores one deck as a name, a number and an ordered list of card strings on a GameObject;
 * duplicate cards are kept and the order follows the add calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardDeck : MonoBehaviour
{


    public GameObject deck;

    public string deckname;

    public int decknumber;

    public List<string> cardList = new List<string>();



    public void Start()
    {
        deck = gameObject;
    }

    public void addcardTolist(string card)
    {
        cardList.Add(card);
    }

    public List<string> getCardList()
    {
        // Returns the list itself, not a copy, so changes made by the caller alter this deck.
        return cardList;
    }

    public void clearCardList()
    {
        cardList.Clear();
    }

    public void setDeckName(string deckName)
    {
        deckname = deckName;
    }
    public string getDeckName()
    {
        return deckname;
    }

    public void setDeckNumber(int deckNumber)
    {
        decknumber = deckNumber;
    }

    public int getDeckNumber()
    {
        return decknumber;
    }






}
