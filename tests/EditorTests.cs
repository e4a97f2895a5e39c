/*
 * Drives the deck editor through scripted UI steps and checks what each action leaves in the saved
 * XML files, in player prefs, among the data folder's picture files and in the scene. Creating,
 * editing and deleting a custom card are checked against saveCardData.xml, Languages.xml and
 * DeckData.xml, and a relaunch checks that the editor reads them back. The online tests point
 * HttpClient's default proxy at a local card server or at a closed port, so web requests that use
 * that proxy reach the server or are refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest
{
    [Fact]
    public void SavingACardWritesItAndTheEditorListsItOnTheFirstOpening()
    {
        ToMenu();
        CreateCard(3, 2, "Rhymes", "Rhyme on cat");
        // The first custom card is stored under cc1 with the picture name CC1. The level argument
        // 3 comes back as the level attribute, and the icon argument 2 is expected to come back as
        // Minigame.
        var card = Xml("saveCardData.xml").SelectSingleNode("/cards/cc1/string");
        Assert.Equal(("3", "Minigame", "CC1", "Rhymes", "Rhyme on cat"), (card.Attributes["level"].Value, card.Attributes["icon"].Value,
            card.Attributes["picture"].Value, card.Attributes["Titel"].Value, card.Attributes["DetailText"].Value));
        var languages = Xml("Languages.xml");
        Assert.Equal("Rhymes", languages.SelectSingleNode("/languages/Dutch/string[@name='CC1Head']").InnerText);
        Assert.Equal("Rhyme on cat", languages.SelectSingleNode("/languages/English/string[@name='CC1']").InnerText);
        // The picked picture is copied into the data folder under a name built from the card's id,
        // and it must match the source file.
        AssertSamePicture(Path.Combine(data, "picked.png"), Path.Combine(data, ".CC1.png"));
        // Creating the card raises cardcounter from 0 to 1 and puts the card in deck 0.
        Assert.Equal(1, PlayerPrefs.GetInt("cardcounter"));
        Assert.Equal("CC1", Xml("DeckData.xml").SelectSingleNode("/decks/deck[ID='0']/cards/card").InnerText);

        // Relaunching and reopening the editor shows whether the saved files alone are enough to
        // rebuild the card. The level 3 background is expected as Yellow, and the texture width of
        // 3 matches the picture the card was made with.
        Launch();
        ToMenu();
        Do("click Canvas/PlayerPanel/optionsPanel/DeckEditorButton");
        Assert.Equal("Rhymes", TextOf("DeckEditor/Viewport/EditorCard/HeaderPanel/Text"));
        Assert.Equal("Yellow", Get<Image>("DeckEditor/Viewport/EditorCard/BackgroundCard").sprite.name);
        Assert.Equal("group", Get<Image>("DeckEditor/Viewport/EditorCard/IconPanel").sprite.name);
        Assert.Equal(3, Get<RawImage>("DeckEditor/Viewport/EditorCard/ImageMask").texture.width);
    }

    [Fact]
    public void StepThreeShowsTheFieldsOfTheCardsType()
    {
        ToMenu();
        // Level 1 is picked, and three IconButton clicks cycle the icon before moving on. With
        // that icon, step three shows the status panel and no secret-mission time panel.
        Do("click Canvas/PlayerPanel/optionsPanel/DeckEditorButton", "click DeckEditor/Viewport/AddCardButton(Editor)",
           "click DeckEditor/Step1Panel/Level1", "click DeckEditor/AddCardPanel/IconButton", "click DeckEditor/AddCardPanel/IconButton",
           "click DeckEditor/AddCardPanel/IconButton", "click DeckEditor/AddCardPanel/NextButton");
        Assert.NotNull(Find("DeckEditor/Step3Panel/StatusPanel"));
        Assert.Null(Find("DeckEditor/Step3Panel/SmTimePanel"));
        // Turning Pro on and cycling the icon once more makes step three swap the status panel for
        // the time panel.
        Do("toggle DeckEditor/Step3Panel/StatusPanel/ProToggle on", "click DeckEditor/AddCardPanel/IconButton",
           "click DeckEditor/AddCardPanel/NextButton");
        Assert.Null(Find("DeckEditor/Step3Panel/StatusPanel"));
        Assert.NotNull(Find("DeckEditor/Step3Panel/SmTimePanel"));
        // The time is typed in minutes and saved in seconds: 2 minutes becomes SmTime 120. The
        // photo command queues the picture that the gallery button then picks.
        Do("type DeckEditor/Step3Panel/SmTimePanel/Minutes 2", "type DeckEditor/AddCardPanel/TitleInput Spy",
           "photo " + Picture(), "click DeckEditor/AddCardPanel/GalleryButton", "click DeckEditor/Step3Panel/SaveButton");
        var card = Xml("saveCardData.xml").SelectSingleNode("/cards/cc1/string");
        Assert.Equal(("Secret_Mission", "True", "120"), (card.Attributes["icon"].Value, card.Attributes["isPro"].Value, card.Attributes["SmTime"].Value));
    }

    [Fact]
    public void AFailedPictureShowsTheErrorAndSavesNothing()
    {
        ToMenu();
        // No photo is queued before the camera button is pressed, so the pick fails and its
        // failure text shows in a popup.
        Do("click Canvas/PlayerPanel/optionsPanel/DeckEditorButton", "click DeckEditor/Viewport/AddCardButton(Editor)",
           "click DeckEditor/Step1Panel/Level2", "click DeckEditor/AddCardPanel/CameraButton");
        Assert.Equal("Image Pick Rsult: Failed", Host.LastPopup);
        // Saving without a picture shows an error popup and must leave no save file at all.
        Do("click DeckEditor/AddCardPanel/NextButton", "click DeckEditor/Step3Panel/SaveButton");
        Assert.StartsWith("Error: ", Host.LastPopup);
        Assert.False(File.Exists(Path.Combine(data, "saveCardData.xml")));
    }

    [Fact]
    public void EditingReopensTheCardAndSavesItInPlace()
    {
        ToMenu();
        CreateCard(3, 2, "Rhymes", "Rhyme on cat");
        CreateCard(1, 0, "Spy", "Steal a glass unseen");
        // With two cards in the editor, the edit path opens the first one, Rhymes. The form, the
        // preview, the level 3 background, the icon and the picture are all filled from it.
        Do("click DeckEditor/Viewport/EditorCard/EditButton");
        Assert.Equal("Rhymes", Get<InputField>("DeckEditor/AddCardPanel/TitleInput").text);
        Assert.Equal(("Rhymes", "Rhyme on cat"), (TextOf("DeckEditor/AddCardPanel/PreviewTitle"), TextOf("DeckEditor/AddCardPanel/PreviewDetail")));
        Assert.Equal("YellowNew", Get<Image>("DeckEditor/AddCardPanel/CardBackground").sprite.name);
        Assert.Equal("group", Get<Image>("DeckEditor/AddCardPanel/IconButton").sprite.name);
        Assert.Equal(3, Get<RawImage>("DeckEditor/AddCardPanel/Picture").texture.width);
        // The new title holds characters that are special in XML, so the asserts also check that
        // they come back from the saved file and from Languages.xml unchanged.
        Do("type DeckEditor/AddCardPanel/TitleInput Poems & <songs>", "click DeckEditor/AddCardPanel/NextButton", "click DeckEditor/Step3Panel/SaveButton");
        var cards = Xml("saveCardData.xml").SelectNodes("/cards/*");
        // Editing overwrites cc1 in place. The card count stays at 2, the icon stays Minigame, and
        // cardcounter stays 2 instead of rising to 3.
        Assert.Equal(2, cards.Count);
        Assert.Equal(("Poems & <songs>", "Minigame"), (cards[0].FirstChild.Attributes["Titel"].Value, cards[0].FirstChild.Attributes["icon"].Value));
        Assert.Equal("Poems & <songs>", Xml("Languages.xml").SelectSingleNode("/languages/English/string[@name='CC1Head']").InnerText);
        Assert.Equal(2, PlayerPrefs.GetInt("cardcounter"));
        Assert.Equal("Poems & <songs>", TextOf("DeckEditor/Viewport/EditorCard/HeaderPanel/Text"));

        var editor = Of<CardEditor>("DeckEditor");
        // editcustomCard is called directly, outside the UI, with one bare Languagecomponent for
        // both text arguments. This reads back the icon index it sets for the edited card,
        // expected here as 3.
        var text = new GameObject("Text").AddComponent<Languagecomponent>();
        editor.editcustomCard(Get<CardScript>("DeckEditor/Viewport/EditorCard"), text, text);
        Assert.Equal(3, editor.iconnumber);
    }

    [Fact]
    public void DeletingACardRemovesItsEntriesTextsAndPicture()
    {
        ToMenu();
        CreateCard(1, 0, "Dance", "Dance now");
        // After the short wait, every trace of cc1 must be gone: its entry, its language text, its
        // picture file, its deck entry and the editor card object.
        Do("click DeckEditor/Viewport/EditorCard/DeleteButton", "wait 0.1");
        Assert.Null(Xml("saveCardData.xml").SelectSingleNode("/cards/cc1"));
        Assert.Null(Xml("Languages.xml").SelectSingleNode("/languages/English/string[@name='CC1Head']"));
        Assert.False(File.Exists(Path.Combine(data, ".CC1.png")));
        Assert.Null(Xml("DeckData.xml").SelectSingleNode("//card"));
        Assert.Null(Find("DeckEditor/Viewport/EditorCard"));
    }

    [Fact]
    public void ACustomCardJoinsTheDrawPileWithItsTextsAndPicture()
    {
        ToMenu();
        CreateCard(4, 3, "King", "You are king");
        Do("click DeckEditor/CloseEditorButton");
        var game = StartGame();
        Do("wait 0.1");
        // The draw pile holds the 5 stock cards (compare the count in PlayTests) plus the custom
        // card, so 6. Removing the first five leaves only the custom card, so the next shake has
        // to draw it.
        var pile = game.GetComponent<GameDeckComposer>().cardlist;
        Assert.Equal(6, pile.Count);
        pile.RemoveRange(0, 5);
        Do("click GameCanvas/PlayerPlaceholder/PlayerPanelInGame/ShakeButton");
        Assert.Equal(("King", "You are king"), (TextOf("GameCanvas/CardPanel/Header"), TextOf("GameCanvas/CardPanel/Body")));
        // Level 4 shows as the RedNew background. The icon argument 3 comes out as Status, which
        // also gives the current player one status entry.
        Assert.Equal(("RedNew", "Status"), (Get<Image>("GameCanvas/CardPanel/Background").sprite.name, Get<Image>("GameCanvas/CardPanel/Icon").sprite.name));
        Assert.Equal(3, Get<Image>("GameCanvas/CardPanel/Picture").sprite.texture.width);
        Assert.Single(game.playerPanels[0].GetComponent<Player>().playerstatusList);
    }

    [Fact]
    public void OnlineDecksAndCardsComeFromTheServerAndASavedOneBecomesCustom()
    {
        // Port 0 lets the system pick a free port. The default proxy is then pointed at the port
        // the server actually got, so the game's web requests reach the local server that serves
        // cards.txt.
        var server = CardServer.Start(0, Path.Combine(AppContext.BaseDirectory, "cards.txt"));
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            ToMenu();
            Do("click Canvas/PlayerPanel/optionsPanel/DeckEditorButton", "click DeckEditor/OnlineButton", "wait 0.1");
            Assert.Equal("Late night", TextOf("DeckEditor/OnlinePanel/View/OnlineDeck#2/Name"));
            Assert.Equal("Amount of Cards:6", TextOf("DeckEditor/OnlinePanel/View/OnlineDeck#2/Amount"));
            // The first page is expected to list 9 cloned online cards next to the decks. The
            // asserts check one deck's name and card amount, and one card's texts, level
            // background, icon and picture width.
            Assert.Equal(9, Find("DeckEditor/OnlinePanel/View").transform.Cast<Transform>().Count(t => t.name == "OnlineCard(Clone)"));
            Assert.Equal("Rhymes", TextOf("DeckEditor/OnlinePanel/View/OnlineCard#3/HeaderPanel/Text"));
            Assert.Equal("Yellow", Get<Image>("DeckEditor/OnlinePanel/View/OnlineCard#3/BackgroundCard").sprite.name);
            Assert.Equal("group", Get<Image>("DeckEditor/OnlinePanel/View/OnlineCard#3/IconPanel").sprite.name);
            Assert.Equal(8, Get<RawImage>("DeckEditor/OnlinePanel/View/OnlineCard#3/ImageMask").texture.width);
            Assert.NotNull(Find("DeckEditor/OnlinePanel/NextSetButton"));

            // Saving an online card through its util panel gives the success popup. Afterwards the
            // card must appear in the editor as custom card cc1 with its icon kept.
            Do("click DeckEditor/OnlinePanel/View/OnlineCard#3", "click DeckEditor/OnlinePanel/View/OnlineCard#3/UtilPanel/SaveButton");
            Assert.Equal("Succes: the card has been saved", Host.LastPopup);
            Do("click DeckEditor/OnlinePanel/View/OnlineCard#3/UtilPanel/EnlargeButton");
            var enlarged = Get<RectTransform>("DeckEditor/OnlineCard");
            // Enlarging stretches the card across the screen: its anchors run from 0 to 1 and its
            // width delta equals Screen.width.
            Assert.Equal((0f, 1f, Screen.width), (enlarged.anchorMin.x, enlarged.anchorMax.x, enlarged.sizeDelta.x));
            // Asking for set 2 and waiting lets the second request finish, after which the view
            // counts 11 cloned cards.
            Do("type DeckEditor/OnlinePanel/SetInput 2", "click DeckEditor/OnlinePanel/NextSetButton", "wait 0.1");
            Assert.Equal(11, Find("DeckEditor/OnlinePanel/View").transform.Cast<Transform>().Count(t => t.name == "OnlineCard(Clone)"));
            Do("click DeckEditor/OnlinePanel/BackButton");
            Assert.Null(Find("DeckEditor/OnlinePanel"));
            Assert.Equal("Rhymes", TextOf("DeckEditor/Viewport/EditorCard/HeaderPanel/Text"));
            Assert.Equal("Minigame", Xml("saveCardData.xml").SelectSingleNode("/cards/cc1/string").Attributes["icon"].Value);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void AnUnreachableServerListsNothing()
    {
        // A listener on port 0 gets a free port, the proxy is pointed at it, and the listener is
        // stopped. Connections to that port are then refused, so the online panel lists nothing
        // and offers no next-set button.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
        closed.Stop();
        ToMenu();
        Do("click Canvas/PlayerPanel/optionsPanel/DeckEditorButton", "click DeckEditor/OnlineButton", "wait 0.1");
        Assert.Empty(Find("DeckEditor/OnlinePanel/View").transform.Cast<Transform>());
        Assert.Null(Find("DeckEditor/OnlinePanel/NextSetButton"));
    }
}
