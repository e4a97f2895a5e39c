/*
 * Plays games begun through StartGame and checks draws, turn passing, round limits, statuses,
 * secret missions, the support panel, adding a player mid-game, the game menu, timers, touch
 * feedback and the splash spinner. Pile sets the cards to be drawn next, and Turn plays one whole
 * turn, so a test can force a card type onto a chosen turn.
 */
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void ShakerShowsTheDrawnCardAndPassesTheTurnUntilTheRoundLimit()
    {
        // Two rounds with two players. The stock pile starts at 5 cards and each shake removes
        // one.
        var game = StartGame(2);
        var pile = game.GetComponent<GameDeckComposer>().cardlist;
        Assert.Equal(5, pile.Count);
        Do("click GameCanvas/PlayerPlaceholder/PlayerPanelInGame/ShakeButton");
        var card = game.selectedCard.GetComponent<CardScript>();
        Assert.Equal(game.selectedCard.transform.Find("Header").GetComponent<Text>().text, TextOf("GameCanvas/CardPanel/Header"));
        Assert.Equal(game.selectedCard.transform.Find("Body").GetComponent<Text>().text, TextOf("GameCanvas/CardPanel/Body"));
        // The background is picked by level: level 1 gives GreenNew, and so on up to level 5,
        // Extreme.
        Assert.Equal(new[] { "GreenNew", "BlueNew", "YellowNew", "RedNew", "Extreme" }[card.CardLevel - 1], Get<Image>("GameCanvas/CardPanel/Background").sprite.name);
        Assert.NotNull(Get<Image>("GameCanvas/CardPanel/Icon").sprite);
        Assert.Equal(game.selectedCard.GetComponent<Image>().sprite, Get<Image>("GameCanvas/CardPanel/Picture").sprite);
        Assert.Equal(4, pile.Count);
        Do("click GameCanvas/CardPanel/NextButton");
        Assert.Equal("Bob", TextOf("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/Name"));
        Assert.NotNull(Find("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/Thumb"));
        Do("click GameCanvas/PlayerPlaceholder/PlayerPanelInGame/ShakeButton", "click GameCanvas/CardPanel/NextButton");
        // Once both players have had a turn, one round has been counted and the turn is back with
        // Ann. The drink count depends on the cards drawn, so only its range is checked.
        Assert.Equal(1, game.roundcounter);
        Assert.InRange(game.drinkcounter, 0, 2);
        Assert.Equal("Ann", TextOf("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/Name"));
        Do("click GameCanvas/PlayerPlaceholder/PlayerPanelInGame/ShakeButton", "click GameCanvas/CardPanel/NextButton",
           "click GameCanvas/PlayerPlaceholder/PlayerPanelInGame/ShakeButton", "click GameCanvas/CardPanel/NextButton");
        // The second round completes the limit of 2, which opens the game-over panel. The two
        // finished-ad events are the one at the start and one more by game over.
        Assert.NotNull(Find("GameCanvas/GameOverPanel"));
        Assert.Equal(2, Host.Events.Count(e => e == "ad Finished"));
    }

    [Fact]
    public void AStatusShowsOnThePlayersTurnsUntilItRunsOut()
    {
        var game = StartGame();
        Pile(game, "Status");
        Turn();
        // Six Action cards cover the six turns of the loop, so no other status is drawn.
        Pile(game, Enumerable.Repeat("Action", 6).ToArray());
        var pros = new System.Collections.Generic.List<string>();
        for (int turn = 0; turn < 3; turn++)
        {
            Turn();
            pros.Add(game.Pros.text);
            Turn();
        }
        const string status = "You may skip your next drink\n";
        // Pros is read after every other turn. The status text must appear on the first two
        // readings and be gone by the third, and Cons stays empty throughout.
        Assert.Equal(new[] { status, status, "" }, pros);
        Assert.Equal("", game.Cons.text);
    }

    [Fact]
    public void AnEmptyDeckEndsTheGameWithoutAnAdOnceBought()
    {
        PlayerPrefs.SetInt("BoughtNoCommercials", 1);
        var game = StartGame();
        // With the pile emptied, the next shake ends the game at once. Since no-commercials is
        // bought, no ad is shown.
        game.GetComponent<GameDeckComposer>().cardlist.Clear();
        Do("click GameCanvas/PlayerPlaceholder/PlayerPanelInGame/ShakeButton");
        Assert.NotNull(Find("GameCanvas/GameOverPanel"));
        Assert.DoesNotContain("ad Finished", Host.Events);
    }

    [Fact]
    public void TheSupportPanelShowsOnceAtMidGameForBuyers()
    {
        PlayerPrefs.SetInt("BoughtNoCommercials", 1);
        StartGame();
        Turn();
        // The support panel stays hidden after the first turn, appears after the second, and plays
        // its sound only once even after a third turn.
        Assert.Null(Find("GameCanvas/SupportPanel"));
        Turn();
        Assert.NotNull(Find("GameCanvas/SupportPanel"));
        Turn();
        Assert.Single(Host.Events, "sound beastmode");
    }

    [Fact]
    public void ASecretMissionOpensItsPanelWhenTheTimeHasRunOut()
    {
        var game = StartGame();
        Pile(game, "Secret_Mission");
        Turn();
        Pile(game, "Action", "Action", "Action");
        Turn();
        // The mission shows on the player's panel once drawn. Its panel must still be closed after
        // 57 seconds and open by 60, with its objective, player and outcome texts.
        Assert.Equal("Make somebody say yes three times.\n", TextOf("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/SecretMissions"));
        Do("wait 57");
        Assert.Null(Find("GameCanvas/SmPanel"));
        Do("wait 3");
        Assert.Equal("Make somebody say yes three times.", TextOf("GameCanvas/SmPanel/Objective"));
        Assert.Equal("Ann", TextOf("GameCanvas/SmPanel/Player"));
        Assert.Equal("Well done: hand out three drinks", TextOf("GameCanvas/SmPanel/Succes"));
        Assert.Equal("Failed: drink three times", TextOf("GameCanvas/SmPanel/Failure"));
        Turn();
        Turn();
        // Two more turns clear the mission text from the player's panel.
        Assert.Equal("", TextOf("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/SecretMissions"));
    }

    [Fact]
    public void BackToTheMainMenuWorksAsOnTheFirstVisit()
    {
        StartGame(1);
        Do("key Escape", "click GameCanvas/GameMenu/MainMenuButton", "wait 0.1");
        Assert.Null(Find("GameCanvas"));
        // After leaving through the game menu, no DeckEditor object may be left in the scene.
        // Adding and selecting a player must then work as on the first visit, and the new player
        // leads the next game.
        Assert.Null(GameObject.Find("DeckEditor"));
        Do("type Canvas/PlayerPanel/NameInput Cid", "click Canvas/PlayerPanel/AddButton", "wait 0.1",
           "click Canvas/progressionbar/ProgressButton#1");
        Assert.Equal("Cid", Get<InputField>("Canvas/PlayerPanel/NameInput").text);
        Do("click Canvas/PlayerPanel/PlayButton", "click Canvas/levelSelectionPanel/StartButton");
        Assert.Equal("Cid", TextOf("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/Name"));
    }

    [Fact]
    public void APlayerAddedDuringTheGameJoinsTheTurnOrder()
    {
        var game = StartGame();
        Do("click GameCanvas/AddPlayerButton", "click GameCanvas/Canvas/AddPlayerPanel/AddButton");
        Assert.Equal("Error: Please provide the player name", Host.LastPopup);
        // The non-numeric age "old" is expected to be saved as age 0. The rotated 5×4 photo keeps
        // its width of 5, since rotation turns the image object and not the texture.
        Do("type GameCanvas/Canvas/AddPlayerPanel/NameInput Cid", "type GameCanvas/Canvas/AddPlayerPanel/AgeInput old", "photo " + Picture(5, 4),
           "click GameCanvas/Canvas/AddPlayerPanel/TakePictureButton", "click GameCanvas/Canvas/AddPlayerPanel/RotateButton",
           "click GameCanvas/Canvas/AddPlayerPanel/AddButton");
        Assert.Equal("", Get<InputField>("GameCanvas/Canvas/AddPlayerPanel/NameInput").text);
        // The canvas camera button takes a separate picture, 3 pixels wide, independent of the one
        // added with Cid.
        Do("photo " + Picture(), "click GameCanvas/Canvas/CameraButton");
        Assert.Equal(3, Get<RawImage>("GameCanvas/Canvas/CameraButton/Picture").texture.width);
        Do("click GameCanvas/Canvas/CloseButton");
        Assert.Null(Find("GameCanvas/Canvas"));
        // Closing the add canvas leaves 3 players. After two turns it is Cid's turn, as the third
        // panel.
        Assert.Equal(3, playerselectionscriptv2.Playeramount);
        Turn();
        Turn();
        var cid = game.playerPanels[2].GetComponent<Player>();
        Assert.Equal(("Cid", 0), (cid.playerName, cid.age));
        Assert.Equal(5, cid.playerPhoto.texture.width);
        Assert.Equal("Cid", TextOf("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/Name"));
    }

    [Fact]
    public void GameMenuTimerScrollerHelperAndTouchedButtons()
    {
        var game = StartGame();
        Do("key Escape");
        Assert.NotNull(Find("GameCanvas/GameMenu"));
        // Escape opens the game menu. Return closes it, and OK closes the helper panel shown with
        // it.
        Do("click GameCanvas/GameMenu/ReturnButton", "click GameCanvas/HelperPanel/OkButton");
        Assert.Null(Find("GameCanvas/GameMenu"));
        Assert.Null(Find("GameCanvas/HelperPanel"));
        // After 65 seconds the play time reads from 1 minute 0. The scrolling function text is
        // expected between x -91 and 0.
        Do("wait 65");
        Assert.StartsWith("Play time = 1:0", TextOf("GameCanvas/PlayTime"));
        Assert.InRange(Find("GameCanvas/functiontext").transform.position.x, -91, 0);

        game.smPanel.SetActive(true);
        var close = Get<OnButtonTouched>("GameCanvas/SmPanel/CloseButton");
        // Pressing swaps the button to the Red sprite, disables the text gradient, turns the text
        // black and vibrates for 60. Clicking then closes the panel and swaps the sprite back to
        // Green.
        close.onbuttonPressed();
        Assert.Equal("Red", close.GetComponent<Image>().sprite.name);
        Assert.False(Get<UnityEngine.UI.Gradient>("GameCanvas/SmPanel/CloseButton/Text").enabled);
        Assert.Equal(Color.black, Get<Text>("GameCanvas/SmPanel/CloseButton/Text").color);
        Assert.Contains("vibrate 60", Host.Events);
        Do("click GameCanvas/SmPanel/CloseButton");
        Assert.Null(Find("GameCanvas/SmPanel"));
        Assert.Equal("Green", close.GetComponent<Image>().sprite.name);
        Do("key Escape", "click GameCanvas/GameMenu/QuitButton");
        Assert.Contains("quit", Host.Events);
    }

    [Fact]
    public void TheSplashSpinnerTurnsAtItsRate()
    {
        var spinner = Find("splash/Spinner").transform;
        float before = spinner.eulerAngles.z;
        Do("wait 1");
        // The spinner is expected to turn -90 degrees per second. The difference is compared after
        // rounding both values to one decimal place.
        Assert.Equal(-90, spinner.eulerAngles.z - before, 1);
    }
}
