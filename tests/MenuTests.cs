/*
 * Checks the splash scene, the main menu and the services it reaches, all through scripted input
 * and the Host's recorded events and popups. The areas covered are the splash timing, the EULA,
 * the back key, the extra menu, the language choice, adding players, photos, starting a game, ads,
 * in-app purchases and the licence check. Several tests relaunch to see what persists across
 * starts and what a reset clears.
 */
using System;
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SplashShowsTheDisclaimerThenLoadsTheMainMenu()
    {
        // The disclaimer must appear between 0.9 and 1.1 seconds. Escape during the splash records
        // quit. By 3.1 seconds the main menu has replaced the splash.
        Do("wait 0.9");
        Assert.Null(Find("splash/DisclaimerPanel"));
        Do("wait 0.2");
        Assert.NotNull(Find("splash/DisclaimerPanel"));
        Do("key Escape");
        Assert.Contains("quit", Host.Events);
        Do("wait 2");
        Assert.Null(Find("splash"));
        Assert.NotNull(Find("Canvas/PlayerPanel"));
    }

    [Fact]
    public void EulaShowsUntilAcceptedAndAgainAfterReset()
    {
        // 3.1 seconds is enough to get past the splash into the menu.
        Do("wait 3.1");
        Assert.NotNull(Find("Canvas/EulaPanel"));
        Do("click Canvas/EulaPanel/AcceptButton");
        Assert.Null(Find("Canvas/EulaPanel"));
        // Acceptance must survive a relaunch. The reset button in the extra panel must clear it
        // again, so the next launch shows the EULA once more.
        Launch();
        Do("wait 3.1");
        Assert.Null(Find("Canvas/EulaPanel"));
        Do("click Canvas/PlayerPanel/optionsPanel/SettingsButton", "click Canvas/ExtraPanel/ResetButton");
        Launch();
        Do("wait 3.1");
        Assert.NotNull(Find("Canvas/EulaPanel"));
    }

    [Fact]
    public void BackKeyClosesTheOpenPanelOrOpensTheExitPanel()
    {
        ToMenu();
        // A long Escape hold closes the top open panel, settings first and then the IAP panel
        // opened above it, without opening the exit panel.
        Do("click Canvas/PlayerPanel/optionsPanel/SettingsButton", "hold Escape 1.1");
        Assert.Null(Find("Canvas/ExtraPanel"));
        Assert.Null(Find("Canvas/ExitPanel"));
        Do("click Canvas/PlayerPanel/optionsPanel/SettingsButton", "click Canvas/ExtraPanel/IapButton", "hold Escape 1.1");
        Assert.Null(Find("Canvas/IAPPanel"));
        // A 0.5 second hold is too short to open the exit panel. A 1.1 second hold opens it, No
        // closes it, and Yes quits.
        Do("hold Escape 0.5");
        Assert.Null(Find("Canvas/ExitPanel"));
        Do("hold Escape 1.1");
        Do("click Canvas/ExitPanel/NoButton");
        Assert.Null(Find("Canvas/ExitPanel"));
        Do("hold Escape 1.1", "click Canvas/ExitPanel/YesButton");
        Assert.Contains("quit", Host.Events);
    }

    [Fact]
    public void ExtraMenuOpensMailAndLinks()
    {
        ToMenu();
        Do("click Canvas/PlayerPanel/optionsPanel/SettingsButton", "click Canvas/ExtraPanel/MailButton");
        Assert.NotNull(Find("Canvas/MailPanel"));
        Do("click Canvas/MailPanel/CloseButton", "click Canvas/ExtraPanel/CastButton", "click Canvas/ExtraPanel/RateButton",
           "click Canvas/ExtraPanel/CloseButton");
        Assert.Null(Find("Canvas/MailPanel"));
        Assert.Null(Find("Canvas/ExtraPanel"));
        Assert.Contains("open http://www.guidingtech.com/36734/mirror-android-display-pc-tv/", Host.Events);
        Assert.Contains("open market://details?id=com.SolsaTo.DrinkingGame", Host.Events);
    }

    [Fact]
    public void ChoosingDutchRelabelsTheTexts()
    {
        ToMenu();
        // Languages.xml must already exist in the data folder once the menu shows. Dropdown index
        // 2 relabels texts in Dutch, including stock card headers, and index 1 switches back to
        // English.
        Assert.True(File.Exists(Path.Combine(data, "Languages.xml")));
        Do("select Canvas/LanguageDropdown 2");
        Assert.Equal("Het kaartspel voor feestjes", TextOf("Canvas/Title"));
        Assert.Equal("Weggeven", TextOf("StockCards/Card2/Header"));
        Do("select Canvas/LanguageDropdown 1");
        Assert.Equal("The card party game", TextOf("Canvas/Title"));
    }

    [Fact]
    public void AddingAPlayerOpensAFreshPanelWithItsOwnProgressButton()
    {
        ToMenu();
        Do("type Canvas/PlayerPanel/NameInput Ann", "toggle Canvas/PlayerPanel/FemaleToggle on", "click Canvas/PlayerPanel/AddButton", "wait 0.1");
        // Adding resets the name input and the gender toggle for the next player.
        Assert.Equal("", Get<InputField>("Canvas/PlayerPanel/NameInput").text);
        Assert.False(Get<Toggle>("Canvas/PlayerPanel/FemaleToggle").isOn);
        var buttons = Find("Canvas/progressionbar").transform.Cast<Transform>().Select(t => t.GetComponent<Image>()).ToList();
        // Highlighted and plain buttons share alpha 225 and differ only in RGB. After one player
        // is added the bar holds two buttons, and the new empty slot at index 1 is the highlighted
        // one.
        Color highlighted = new Color32(127, 62, 62, 225), plain = new Color32(0, 0, 0, 225);
        Assert.Equal(2, buttons.Count);
        Assert.Equal(highlighted, buttons[1].color);
        // Selecting the first progress button loads Ann back into the form and moves the highlight
        // from the second button to the first.
        Do("click Canvas/progressionbar/ProgressButton#1");
        Assert.Equal("Ann", Get<InputField>("Canvas/PlayerPanel/NameInput").text);
        Assert.Equal(highlighted, buttons[0].color);
        Assert.Equal(plain, buttons[1].color);
    }

    [Fact]
    public void AnEmptyNameShowsThePopupAndAddsNobody()
    {
        ToMenu();
        // An empty name only raises the popup: MenuList stays empty and the bar keeps its single
        // button.
        Do("click Canvas/PlayerPanel/AddButton");
        Assert.Equal("Error: Please provide the player name", Host.LastPopup);
        Assert.Empty(Of<playerselectionscriptv2>("menucontroller").MenuList);
        Assert.Single(Find("Canvas/progressionbar").transform.Cast<Transform>());
    }

    [Fact]
    public void ThePhotoLandsInThePanelAndTurns()
    {
        ToMenu();
        var picture = Picture(4, 3);
        // The queued 4×3 photo replaces the placeholder icon, and the rotate button turns it 90
        // degrees about z.
        Do("photo " + picture, "click Canvas/PlayerPanel/CameraButton", "click Canvas/PlayerPanel/RotateButton");
        var photo = Get<RawImage>("Canvas/PlayerPanel/Photo");
        Assert.Equal((4, 3), (photo.texture.width, photo.texture.height));
        Assert.Null(Get<Image>("Canvas/PlayerPanel/PhotoIcon"));
        Assert.Equal(90, photo.transform.eulerAngles.z);
        // No photo is queued for the second camera press, so the pick fails with a popup and the
        // earlier 4 pixel wide texture stays.
        Do("click Canvas/PlayerPanel/CameraButton");
        Assert.Equal("Error: Something went wrong picking the image", Host.LastPopup);
        Assert.Equal(4, photo.texture.width);
    }

    [Fact]
    public void StartingBuildsAPanelPerPlayerAndSwapsTheCanvases()
    {
        // StartGame(3) is expected to give a 3-round game with two players, Ann and Bob. Bob has
        // no photo, so he gets the default picture. An ad runs at the start, and rounds are
        // limited.
        var game = StartGame(3);
        Assert.Null(Find("Canvas"));
        Assert.NotNull(Find("GameCanvas"));
        Assert.Contains("ad Finished", Host.Events);
        var players = game.playerPanels.Select(p => p.GetComponent<Player>()).ToList();
        Assert.Equal(new[] { "Ann", "Bob" }, players.Select(p => p.playerName));
        Assert.Equal((25, true, 0, false), (players[0].age, players[0].female, players[1].age, players[1].female));
        Assert.Equal("default picture", players[1].playerPhoto.texture.name);
        Assert.Equal(3, Of<playerselectionscriptv2>("menucontroller").roundamount);
        Assert.True(game.limitedrounds);
        Assert.Equal("Ann", TextOf("GameCanvas/PlayerPlaceholder/PlayerPanelInGame/Name"));
    }

    [Fact]
    public void NoAdAtTheStartOnceNoCommercialsWasBought()
    {
        // The bought flag is set before the start, so no ad is shown and the game has no round
        // limit.
        PlayerPrefs.SetInt("BoughtNoCommercials", 1);
        var game = StartGame();
        Assert.DoesNotContain("ad Finished", Host.Events);
        Assert.False(game.limitedrounds);
    }

    [Fact]
    public void FinishedAdsCountAndTheFifthStartsANewRoundThatARestartKeeps()
    {
        ToMenu();
        // Four finished ads show the counter at 4, with 1 left until the next card.
        for (int i = 0; i < 4; i++) Do("click Canvas/CommercialPanel/WatchAdButton");
        Assert.Equal("4", TextOf("Canvas/CommercialPanel/Counter"));
        Assert.Equal("1 commercials to go for a new card", TextOf("Canvas/CommercialPanel/CounterText"));
        // Two more ads make 6 finished ones. The fifth completes a round of five, so
        // commercialround becomes 1 and the counter carries the remaining 1, and both survive a
        // relaunch.
        Do("click Canvas/CommercialPanel/WatchAdButton", "click Canvas/CommercialPanel/WatchAdButton");
        Assert.Equal(1, Of<unlocker>("Unlocker").commercialround);
        Launch();
        ToMenu();
        Assert.Equal(1, Commercialscript.counter);
        Assert.Equal(1, Of<unlocker>("Unlocker").commercialround);
    }

    [Fact]
    public void SkippedOrFailedAdsCountNothing()
    {
        ToMenu();
        // NextResult sets the outcome of the next ad shown. Neither a skipped nor a failed ad may
        // move the counter or the saved commercialcounter.
        Advertisement.NextResult = ShowResult.Skipped;
        Do("click Canvas/CommercialPanel/WatchAdButton");
        Advertisement.NextResult = ShowResult.Failed;
        Do("click Canvas/CommercialPanel/WatchAdButton");
        Assert.Equal(0, Commercialscript.counter);
        Assert.Equal(0, PlayerPrefs.GetInt("commercialcounter"));
    }

    [Fact]
    public void BillingAnswersUnpaidAndOnlyAPaidAnswerGrantsNoCommercials()
    {
        ToMenu();
        Do("click Canvas/PlayerPanel/optionsPanel/SettingsButton", "click Canvas/ExtraPanel/IapButton",
           "click Canvas/IAPPanel/NoCommercialPanel/BuyButton");
        // Billing answers the first purchase as unpaid, which grants nothing. AnswerPaidForTest
        // makes the next answer paid, which grants the flag, saves it to prefs and hides the offer
        // when the panel is reopened.
        Assert.Contains("purchase 1 unpaid", Host.Events);
        Assert.False(Of<IapScript>("menucontroller").boughtIapNoCommercials);
        UnityPurchasing.AnswerPaidForTest();
        Do("click Canvas/IAPPanel/NoCommercialPanel/BuyButton", "click Canvas/IAPPanel/CloseButton",
           "click Canvas/ExtraPanel/IapButton");
        Assert.True(Of<IapScript>("menucontroller").boughtIapNoCommercials);
        Assert.Equal(1, PlayerPrefs.GetInt("BoughtNoCommercials"));
        Assert.Null(Find("Canvas/IAPPanel/NoCommercialPanel"));

        // Console output is redirected and verbose logging switched on only around the restore
        // click, and both are restored in finally, so the captured log holds just that click's
        // messages.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        UnityEngine.Debug.verbose = true;
        try { Do("click Canvas/IAPPanel/RestoreButton"); }
        finally { Console.SetOut(console); UnityEngine.Debug.verbose = false; }
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", log.ToString());
    }

    [Fact]
    public void TheLicenceServerRefusesAndTheResultReportsIt()
    {
        // The licence request made at launch is answered as NOT_LICENSED. A second request through
        // the singleton must report the same result to the callback.
        Assert.Contains("licence NOT_LICENSED", Host.Events);
        AN_LicenseRequestResult? result = null;
        AN_LicenseManager.OnLicenseRequestResult = r => result = r;
        SA_Singleton<AN_LicenseManager>.Instance.StartLicenseRequest();
        Assert.Equal(AN_LicenseRequestResult.NOT_LICENSED, result);
    }
}
