// The start: plays the engine's part. It loads the scene named on the command line, then reads one
// command a line from standard input (see the README), runs the frames and hands in the input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tordara.Grids;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the level scene opens; "title" and "battle" pick those scenes, and any
        // other first word lets the remaining words, joined by spaces, name the level, so "level
        // Moon Training 2" loads "Moon Training 2" and "level" alone loads FirstLevel.
        string scene = args.Length > 0 ? args[0] : "level";
        string level = scene == "title" ? Scenes.Title
            : scene == "battle" ? Scenes.Battle
            : args.Length > 1 ? string.Join(" ", args.Skip(1)) : Scenes.FirstLevel;
        Scenes.Start(level);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            List<string> words = Split(line);
            if (words.Count == 0)
                continue;
            // A failing command, such as one missing a word (ArgumentOutOfRangeException) or with
            // an unparsable number, is printed as its exception type and message, and the loop
            // goes on with the next line.
            try
            {
                switch (words[0])
                {
                    case "step": Step(words.Count > 1 ? int.Parse(words[1]) : 1); break;
                    // The extra frame lets the engine's mouse pass see the new position and send
                    // OnMouseOver or OnMouseExit.
                    case "move": Move(Number(words[1]), Number(words[2])); Engine.Step(); break;
                    case "click": Click(Number(words[1]), Number(words[2]), 0); break;
                    case "rightclick": Click(Number(words[1]), Number(words[2]), 1); break;
                    case "press": Press(words[1], words.Count > 2 ? int.Parse(words[2]) : 1); break;
                    // The optional fourth word goes through Argument, so "send Obj Msg 2" passes
                    // the float 2, while a non-number is passed as the word itself.
                    case "send": GameObject.Find(words[1]).SendMessage(words[2], words.Count > 3 ? Argument(words[3]) : null); break;
                    // The level manager's load takes effect at the end of a frame, so this Step
                    // builds the new scene, as Scenes.Start also relies on.
                    case "load": MadLevelManager.MadLevel.LoadLevelByName(words[1]); Engine.Step(); break;
                    case "show": Show(); break;
                    case "quit": return;
                    default: Console.WriteLine("Unknown command: " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step();
    }

    public static void Move(float x, float y)
    {
        // With the scene camera at (0, 0, -10), orthographic size 20 and a 720-pixel-high screen,
        // one world unit is 18 pixels, so world (1, 0) becomes screen (658, 360).
        Engine.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
    }

    /// <summary>
    /// Presses a mouse button over a world point for one frame and releases it in the next.
    /// </summary>
    public static void Click(float x, float y, int button)
    {
        Move(x, y);
        // The press is seen in the first Step and the release in the second; the engine's mouse
        // pass reacts only to button 0, so a right click shows up only through
        // Input.GetMouseButtonDown(1) in the first frame.
        Engine.SetMouseButton(button, true);
        Engine.Step();
        Engine.SetMouseButton(button, false);
        Engine.Step();
    }

    /// <summary>
    /// Invokes the kth active and enabled button of that name, as a tap on it would.
    /// </summary>
    public static void Press(string name, int k)
    {
        // k counts from 1 over active, enabled buttons in creation order; fewer than k matches
        // makes ElementAt throw, which Main reports.
        Button button = Engine.SceneObjects.Where(o => o.name == name && o.activeInHierarchy)
            .Select(o => o.GetComponent<Button>()).Where(b => b != null && b.enabled).ElementAt(k - 1);
        button.onClick.Invoke();
    }

    private static void Show()
    {
        foreach (GameObject go in Engine.SceneObjects.Where(o => o.activeInHierarchy).ToList())
        {
            string text = go.name + " " + Format(go.transform.position);
            // The colour prints as its index in GameUtils.Colors, or -1 if the colour is not
            // there.
            GameCell cell = go.GetComponent<GameCell>();
            if (cell != null)
                text += string.Format(" cell colour {0} health {1} full {2} highlight {3} protected {4} frame {5}",
                    Array.IndexOf(GameUtils.Colors, cell.Color), cell.Health, cell.Full, cell.HighlightOn, cell.Protected, cell.FrameIndex);
            Movement movement = go.GetComponent<Movement>();
            if (movement != null)
                text += " target " + Format(movement.TargetPosition);
            Text label = go.GetComponent<Text>();
            if (label != null)
                text += " text \"" + label.text + "\"";
            Button button = go.GetComponent<Button>();
            if (button != null)
                text += button.enabled ? " button" : " button (disabled)";
            // fillAmount prints with at most two decimals, so 0.5 shows as 0.5 and 1 as 1.
            Image image = go.GetComponent<Image>();
            if (image != null)
                text += " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
            Console.WriteLine(text);
        }
        foreach (VectorLine line in VectorLine.lines.Where(l => l.active && l.points3.Count > 0))
            Console.WriteLine("line " + line.name + " " + string.Join(" to ", line.points3.Select(Format)));
    }

    private static string Format(Vector3 v)
    {
        // Only x and y are printed; the invariant culture keeps a point as the decimal separator
        // in every locale.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", v.x, v.y);
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static object Argument(string word)
    {
        float number;
        // A number becomes a boxed float, e.g. "3" gives 3f, and anything else stays the original
        // string.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : word;
    }

    /// <summary>
    /// Splits a command into words; a word in double quotes may hold spaces and commas.
    /// </summary>
    private static List<string> Split(string line)
    {
        var words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i]))
            {
                i++;
                continue;
            }
            bool quoted = line[i] == '"';
            // A quoted word starts after its opening quote; an unclosed quote runs to the end of
            // the line, and "" gives an empty word.
            int start = quoted ? i + 1 : i;
            // An unquoted word ends only at a space or tab, so other whitespace such as a form
            // feed stays inside it, though it is skipped between words.
            int end = quoted ? line.IndexOf('"', start) : line.IndexOfAny(new[] { ' ', '\t' }, start);
            if (end < 0)
                end = line.Length;
            words.Add(line.Substring(start, end - start));
            // end + 1 passes over the closing quote or separator; for send "Start Button" x the
            // words are send, Start Button and x.
            i = end + 1;
        }
        return words;
    }
}
