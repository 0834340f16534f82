/*
 * Run turns one typed line into a game action, and Boot must run once before it. Commands that
 * need no target (press, hold, look, click, wait, show) act at once, mostly by advancing Loop
 * frames. Walk, call and set first look up a live object by the name in the second word. Frames
 * turns seconds into a whole number of frames and stops early once Loop.QuitRequested is set. Show
 * builds the printed screen description, while errors go to standard error and return null, so
 * nothing is printed for them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The commands typed to the example, one a line: press, hold, look, click, walk, set, call, wait
/// and show. Each returns what it prints, or null.
/// </summary>
public class Commands
{
    /// <summary>Starts the game at its first scene, as the player does.</summary>
    public static void Boot()
    {
        Loop.Reset();
        // Scenes are registered before Loop.Start(0), which asks for index 0, the main menu in
        // Scenes.Register.
        Scenes.Register();
        Loop.Start(0);
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// The parse ignores case, so "space" gives KeyCode.Space, and an unknown key name throws.
    /// </summary>
    static KeyCode Key(string s) => (KeyCode)System.Enum.Parse(typeof(KeyCode), s, true);

    static void Frames(float seconds, KeyCode[] held = null)
    {
        // The frame count is rounded to the nearest frame: seconds worth 2.4 steps gives
        // floor(2.9) = 2 frames, 2.5 steps gives 3, and under half a step gives none. Each frame
        // gets the same held keys, or null for wait.
        for (int i = 0, n = Mathf.FloorToInt(seconds / Loop.Step + 0.5f); i < n && !Loop.QuitRequested; i++) Loop.Frame(held: held);
    }

    public string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless, but only spaces separate
        // words.
        var words = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # advance no frame and print nothing.
        if (words.Length == 0 || words[0].StartsWith("#")) return null;
        switch (words[0])
        {
            // All listed keys go down together in a single frame.
            case "press": Loop.Frame(down: words.Skip(1).Select(Key).ToList()); return null;
            // The last word is the duration and the words between are keys, so "hold w a 2" holds
            // W and A for two seconds and "hold 2" holds nothing.
            case "hold": Frames(Number(words[words.Length - 1]), words.Skip(1).Take(words.Length - 2).Select(Key).ToArray()); return null;
            case "look": Loop.Frame(mouseX: Number(words[1]), mouseY: Number(words[2])); return null;
            case "click":
                // With fewer than three words the mouse position is null; "click 100 200" clicks
                // at (100, 200, 0).
                Loop.Frame(click: true, mouse: words.Length > 2 ? new Vector3(Number(words[1]), Number(words[2]), 0) : (Vector3?)null);
                return null;
            case "wait": Frames(Number(words[1])); return null;
            case "show": return Show();
        }
        // Every command below needs a target name as its second word.
        if (words.Length < 2) return Error("unknown command: " + line.Trim());
        // Matching is exact and case-sensitive, and a name containing a space can never match
        // because words[1] is a single word.
        var target = Loop.Live().FirstOrDefault(g => g.name == words[1]);
        if (target == null) return Error("no object named " + words[1]);
        switch (words[0])
        {
            case "walk":
                GameObject.FindGameObjectWithTag("Player").transform.position = target.transform.position;
                Loop.Frame();
                return null;
            case "call":
                // An optional fourth word is parsed as an int and becomes the message argument.
                target.SendMessage(words[2], words.Length > 3 ? (object)int.Parse(words[3]) : null);
                return null;
            case "set":
                // The rest of the line is rejoined, so text for an input field may contain spaces.
                string value = string.Join(" ", words.Skip(2));
                // Only the first control found, in the order Slider, Scrollbar, Toggle,
                // InputField, is set; a toggle turns on only for "true", "on" or "1".
                if (target.GetComponent<Slider>() is Slider slider) slider.value = Number(value);
                else if (target.GetComponent<Scrollbar>() is Scrollbar bar) bar.value = Number(value);
                else if (target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "true" || value == "on" || value == "1";
                else if (target.GetComponent<InputField>() is InputField field) field.text = value;
                else return Error(words[1] + " has no UI control");
                return null;
        }
        return Error("unknown command: " + line.Trim());
    }

    /// <summary>A mistyped command is told on standard error, so standard output keeps to the game.</summary>
    static string Error(string message)
    {
        System.Console.Error.WriteLine(message);
        return null;
    }

    /// <summary>The screen in words.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        s.Append("scene: ").Append(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).Append('\n');
        foreach (var g in Loop.Live().Where(g => g.activeInHierarchy))
        {
            // An enabled Text wins over an enabled TextMeshProUGUI, which wins over an enabled
            // InputField.
            string text = g.GetComponent<Text>() is Text t && t.enabled ? t.text
                : g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI tmp && tmp.enabled ? tmp.text
                : g.GetComponent<InputField>() is InputField field && field.enabled ? field.text : null;
            if (!string.IsNullOrEmpty(text)) s.Append("text: ").Append(g.name).Append(": ").Append(text).Append('\n');
            if (g.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
                s.Append("image: ").Append(g.name).Append(": ").Append(image.sprite.name).Append('\n');
            // Each visible renderer adds its own line, so an object with two visible renderers is
            // listed twice.
            foreach (var renderer in g.GetComponents<Renderer>())
                if (renderer.isVisible) s.Append("seen: ").Append(g.name).Append('\n');
            foreach (var source in g.GetComponents<AudioSource>())
                if (source.isPlaying) s.Append("audio: ").Append(g.name).Append(": ").Append(string.Join(", ", source.Sounding)).Append('\n');
        }
        // Labels and the cursor state come after all objects, so they always end the description.
        foreach (var label in Loop.Labels) s.Append("label: ").Append(label).Append('\n');
        s.Append("cursor: ").Append(Cursor.lockState == CursorLockMode.Locked ? "locked" : "free").Append('\n');
        return s.ToString();
    }
}
