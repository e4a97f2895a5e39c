// Starts the game as the phone would: loads the splash scene, then reads typed commands, one a
// line, running frames between them. The data folder is --data DIR (default: data/ beside the
// program). See README.md for the commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    public static void Main(string[] args)
    {
        // Only the word right after --data is read as the folder, so --data must not be the last
        // argument.
        int at = Array.IndexOf(args, "--data");
        // Set before Start, so anything Host writes through Output while the splash scene loads
        // already reaches the console.
        Host.Output = Console.WriteLine;
        Start(at >= 0 ? args[at + 1] : Path.Combine(AppContext.BaseDirectory, "data"));
        string line;
        // Input ends at end of stream or at a line that reads quit once trimmed, so a quit with
        // spaces around it also stops the loop.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var output = Run(line);
            // Commands that succeed return an empty string and print nothing; only show and error
            // messages produce output.
            if (output != "") Console.WriteLine(output);
        }
    }

    /// <summary>A fresh start of the app with the given data folder.</summary>
    public static void Start(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = Path.GetFullPath(dataFolder);
        // Order matters: the host is reset and the scenes registered before any scene loads, and
        // the licence callback is set before the request starts, so even a result that arrives at
        // once is reported.
        Host.Reset();
        Scenes.Register();
        AN_LicenseManager.OnLicenseRequestResult = result => Host.Report("licence " + result);
        SA_Singleton<AN_LicenseManager>.Instance.StartLicenseRequest();
        Host.LoadScene("splash");
        Host.Frame();
    }

    /// <summary>Carries out one typed command and returns what it prints.</summary>
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ');
        // For the line type Canvas/NameInput Ann Lee, Rest(2) gives Ann Lee, so typed text keeps
        // its inner spaces.
        string Rest(int from) => string.Join(" ", words.Skip(from));
        GameObject target = null;
        // For every command except wait, key, hold and photo, the second word is an object path.
        // It is resolved before the switch, so a missing or inactive object ends the command with
        // a message and no frame. show with no second word skips the lookup.
        if (words.Length > 1 && words[0] != "wait" && words[0] != "key" && words[0] != "hold" && words[0] != "photo")
        {
            target = Find(words[1]);
            if (target == null) return "no active object " + words[1];
        }
        switch (words[0])
        {
            case "wait": Host.Run(float.Parse(words[1])); return "";
            case "click":
                // A click mimics a touch: the optional OnButtonTouched gets press and release
                // around the Button's onClick. The object must have a Button, or GetComponent
                // gives null and Invoke throws.
                var touched = target.GetComponent<OnButtonTouched>();
                if (touched != null) touched.onbuttonPressed();
                target.GetComponent<Button>().onClick.Invoke();
                if (touched != null) touched.onbuttonReleased();
                break;
            case "type":
                var input = target.GetComponent<InputField>();
                if (input == null) target.GetComponent<Text>().text = Rest(2);
                else input.text = Rest(2);
                break;
            case "toggle":
                var toggle = target.GetComponent<Toggle>();
                // Any third word other than on switches the toggle off.
                toggle.isOn = words[2] == "on";
                break;
            case "select":
                var dropdown = target.GetComponent<Dropdown>();
                // The number is an index into options; with the main menu's list, select
                // Canvas/LanguageDropdown 2 picks Nederlands.
                dropdown.value = int.Parse(words[2]);
                break;
            case "key": Host.PressKey(Enum.Parse<KeyCode>(words[1])); break;
            case "hold":
                var key = Enum.Parse<KeyCode>(words[1]);
                Host.HoldKey(key, true);
                Host.Run(float.Parse(words[2]));
                Host.HoldKey(key, false);
                break;
            case "photo": Host.NextPicture = Path.GetFullPath(Rest(1)); break;
            case "show": return Show();
            default: return "unknown command " + words[0];
        }
        // Every command that acts on the game ends with one frame, so the next command sees its
        // effects; wait and show return before this.
        Host.Frame();
        return "";
    }

    /// <summary>An active object by path; "Name#2" is the second active child of that name.</summary>
    public static GameObject Find(string path)
    {
        // Each part of the path is matched among the active objects of the current level, starting
        // from the roots, and a name also matches its (Clone) copy. For Canvas/PlayerPanel#2, the
        // #2 becomes Skip(1), which takes the second active PlayerPanel under Canvas.
        IEnumerable<GameObject> level = Roots();
        GameObject found = null;
        foreach (var part in path.Split('/'))
        {
            var name = part.Split('#')[0];
            int index = part.Contains('#') ? int.Parse(part.Split('#')[1]) - 1 : 0;
            found = level.Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)")).Skip(index).FirstOrDefault();
            if (found == null) return null;
            level = found.transform.Cast<Transform>().Select(t => t.gameObject);
        }
        return found;
    }

    /// <summary>
    /// Roots are the parentless objects among the active objects' transforms, so inactive roots
    /// such as Prefabs are neither found nor shown.
    /// </summary>
    static IEnumerable<GameObject> Roots() =>
        UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);

    static string Show()
    {
        var text = new StringBuilder();
        void Walk(GameObject go, string path)
        {
            // The stock cards are the draw pile, not on the screen.
            if (!go.activeInHierarchy || go.tag == "Card") return;
            var parts = new List<string>();
            var label = go.GetComponent<Text>();
            // Line breaks in a label become " | ", so each object stays on one output line.
            if (label != null && label.text != "") parts.Add("\"" + label.text.Replace("\n", " | ") + "\"");
            var input = go.GetComponent<InputField>();
            if (input != null) parts.Add("input \"" + input.text + "\"");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) parts.Add("toggle " + (toggle.isOn ? "on" : "off"));
            var dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null) parts.Add("dropdown " + dropdown.options[dropdown.value]);
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) parts.Add("sprite " + image.sprite.name);
            var raw = go.GetComponent<RawImage>();
            if (raw != null && raw.texture != null) parts.Add($"picture {raw.texture.width}x{raw.texture.height} turned {go.transform.eulerAngles.z}");
            if (go.GetComponent<Button>() != null) parts.Add("[button]");
            if (parts.Count > 0) text.AppendLine(path + ": " + string.Join(", ", parts));
            // The printed path uses plain names with no #n, so the path printed for the second of
            // two same-named siblings finds the first when it is passed back to Find.
            foreach (Transform child in go.transform) Walk(child.gameObject, path + "/" + child.name);
        }
        foreach (var root in Roots()) Walk(root, root.name);
        if (Host.LastPopup != null) text.AppendLine("popup " + Host.LastPopup);
        // TrimEnd drops the last newline; an empty scene gives an empty string, which Main does
        // not print.
        return text.ToString().TrimEnd();
    }
}
