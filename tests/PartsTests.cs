/*
 * Exercises two parts on bare GameObjects outside any scene flow: the image picker's completed and
 * failed events, and a deck's card list.
 */
using System.Collections.Generic;
using Stubs;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    [Fact]
    public void TheImagePickerAnswersWithThePathOrTheFailure()
    {
        var picker = new GameObject("Unimgpicker").AddComponent<Kakera.Unimgpicker>();
        var answers = new List<string>();
        picker.Completed += path => answers.Add("picked " + path);
        picker.Failed += message => answers.Add("failed " + message);
        var file = Picture();
        // One picture is queued, so the first Show completes with its path and the second finds
        // none and fails.
        Host.NextPicture = file;
        picker.Show("Select", "picked", 512);
        picker.Show("Select", "picked", 512);
        Assert.Equal(new[] { "picked " + file, "failed No picture was picked" }, answers);
    }

    [Fact]
    public void ADeckHandsOutItsLiveCardList()
    {
        var deck = new GameObject("deck").AddComponent<CardDeck>();
        deck.addcardTolist("CC1");
        // getCardList hands out the live list, so adding through it shows up in cardList and
        // clearing empties it.
        deck.getCardList().Add("CC2");
        Assert.Equal(new[] { "CC1", "CC2" }, deck.cardList);
        deck.clearCardList();
        Assert.Empty(deck.getCardList());
    }
}
