using System;
using System.IO;
using System.Linq;
using System.Xml;
using BigGustave;
using Stubs;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the example, with a fresh data folder, and drives it by typed commands.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "cardgame-test-" + Guid.NewGuid());

    protected GameTest() => Launch();

    /// <summary>A new start of the app: the game's statics begin as in a new process.</summary>
    protected void Launch()
    {
        playerselectionscriptv2.playercount = 0;
        playerselectionscriptv2.Playeramount = 0;
        Commercialscript.counter = 0;
        CardEditor.cardcounter = 0;
        Advertisement.NextResult = ShowResult.Finished;
        Game.Start(data);
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.Equal("", Game.Run(command));
            Assert.Empty(Host.Errors);
        }
    }

    protected GameObject Find(string path) => Game.Find(path);
    protected T Get<T>(string path) => Find(path).GetComponent<T>();
    protected string TextOf(string path) => Get<Text>(path).text;
    protected T Of<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected string Saved(string file) => File.ReadAllText(Path.Combine(data, file));

    /// <summary>Past the splash and the EULA, in the main menu.</summary>
    protected void ToMenu()
    {
        Do("wait 3.1");
        if (Find("Canvas/EulaPanel") != null) Do("click Canvas/EulaPanel/AcceptButton");
    }

    /// <summary>Two players, Ann (typed and added) and Bob (typed with an age that is no number, then Play), in a game of the given rounds.</summary>
    protected GameController StartGame(int rounds = 0)
    {
        ToMenu();
        if (rounds > 0)
            Do("click Canvas/PlayerPanel/optionsPanel/SettingsButton", "toggle Canvas/ExtraPanel/RoundToggle on",
               "type Canvas/ExtraPanel/RoundInput " + rounds, "click Canvas/ExtraPanel/CloseButton");
        Do("type Canvas/PlayerPanel/NameInput Ann", "type Canvas/PlayerPanel/AgeInput 25", "toggle Canvas/PlayerPanel/FemaleToggle on",
           "click Canvas/PlayerPanel/AddButton", "type Canvas/PlayerPanel/NameInput Bob", "type Canvas/PlayerPanel/AgeInput none", "click Canvas/PlayerPanel/PlayButton",
           "click Canvas/levelSelectionPanel/StartButton");
        return Of<GameController>("GameController");
    }

    /// <summary>Makes the draw pile the stock cards of the given types, in that order.</summary>
    protected void Pile(GameController game, params string[] types)
    {
        var pile = game.GetComponent<GameDeckComposer>().cardlist;
        pile.Clear();
        foreach (var type in types)
            pile.Add(GameObject.FindGameObjectsWithTag("Card").First(c => c.GetComponent<CardScript>().Type == type));
    }

    protected void Turn() => Do("click GameCanvas/PlayerPlaceholder/PlayerPanelInGame/ShakeButton", "click GameCanvas/CardPanel/NextButton");

    /// <summary>A PNG file whose pixels all differ, for the camera or gallery to return.</summary>
    protected string Picture(int width = 3, int height = 2)
    {
        var png = PngBuilder.Create(width, height, true);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++) png.SetPixel((byte)(40 * x), (byte)(90 * y), 200, x, y);
        var path = Path.Combine(data, "picked.png");
        File.WriteAllBytes(path, png.Save());
        return path;
    }

    protected void AssertSamePicture(string expected, string actual)
    {
        Png a = Png.Open(File.ReadAllBytes(expected)), b = Png.Open(File.ReadAllBytes(actual));
        Assert.Equal((a.Width, a.Height), (b.Width, b.Height));
        for (int y = 0; y < a.Height; y++)
            for (int x = 0; x < a.Width; x++) Assert.Equal(a.GetPixel(x, y), b.GetPixel(x, y));
    }

    /// <summary>Creates a custom card through the editor: level, icon presses, title, text, picture.</summary>
    protected void CreateCard(int level, int iconPresses, string title, string text)
    {
        Do("click Canvas/PlayerPanel/optionsPanel/DeckEditorButton", "click DeckEditor/Viewport/AddCardButton(Editor)",
           "click DeckEditor/Step1Panel/Level" + level);
        for (int i = 0; i < iconPresses; i++) Do("click DeckEditor/AddCardPanel/IconButton");
        Do("type DeckEditor/AddCardPanel/TitleInput " + title, "type DeckEditor/AddCardPanel/DetailInput " + text,
           "photo " + Picture(), "click DeckEditor/AddCardPanel/CameraButton", "click DeckEditor/AddCardPanel/NextButton",
           "click DeckEditor/Step3Panel/SaveButton");
    }

    protected XmlDocument Xml(string file)
    {
        var doc = new XmlDocument();
        doc.LoadXml(Saved(file));
        return doc;
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(data, true);
    }
}
