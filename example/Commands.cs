/*
 * Turns one text line into a call on the host. The first word picks the command, and the rest of
 * the line supplies its arguments. Keys, mouse, UI buttons, sliders, IMGUI controls and text
 * fields are all driven through Host without a player. A named control that cannot be found prints
 * a message instead of throwing.
 */
using System;
using System.Globalization;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start's input commands (one a line); each one feeds the stand-in's host.
/// </summary>
public static class Commands
{
    public static void Execute(string line)
    {
        // Splitting with a count of two keeps everything after the verb in one string, which is
        // then trimmed in case spaces are left over.
        string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // rest stays whole for names that may contain spaces (button, hover, gui, type). a holds
        // the separate words for numeric commands, which index a[0] and a[1] and so need that many
        // words.
        string rest = w.Length > 1 ? w[1].Trim() : "";
        string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        switch (w[0])
        {
            case "wait": Host.Wait(F(a[0])); break;
            case "frames": Host.Frames(int.Parse(a[0], CultureInfo.InvariantCulture)); break;
            case "step": Host.FrameLength = F(a[0]); break;
            case "key": Host.PressKey(Key(a[0])); break;
            case "hold": Host.HoldKey(Key(a[0])); break;
            case "release": Host.ReleaseKey(Key(a[0])); break;
            case "mouse": Host.MousePosition = new Vector3(F(a[0]), F(a[1]), 0f); break;
            case "world":
                // "world 60.5 60.5" puts the pointer on the screen point of that world spot, using
                // the main camera, and drops the depth.
                Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(F(a[0]), F(a[1]), 0f));
                Host.MousePosition = new Vector3(s.x, s.y, 0f);
                break;
            case "click": Host.Click(); break;
            case "down": Host.MouseDown(); break;
            case "up": Host.MouseUp(); break;
            case "scroll": Host.Scroll(F(a[0])); break;
            case "button":
                if (!Host.ClickButton(rest)) Console.WriteLine($"no button '{rest}'");
                break;
            case "slider":
                // As a drag would: the value is clamped, rounded when whole numbers, and raises onValueChanged.
                Slider slider = Host.Find(a[0])?.GetComponent<Slider>();
                // Host.Find returning null reaches here as a null slider through the ?. operator.
                // An inactive slider is reported the same way as a missing one.
                if (slider == null || !slider.isActiveAndEnabled) Console.WriteLine($"no slider '{a[0]}'");
                else slider.value = F(a[1]);
                break;
            case "hover":
                if (!Host.Hover(rest)) Console.WriteLine($"nothing to hover named '{rest}'");
                break;
            case "gui": Host.ClickGui(rest); break;
            // For "type ConsoleInput hello", a[0] names the control and the text is whatever
            // follows it in rest, so the text may contain spaces.
            case "type": Host.TypeText(a[0], rest.Substring(a[0].Length).Trim()); break;
            case "show":
                foreach (string t in Host.ScreenTexts()) Console.WriteLine(t);
                break;
            case "quit": Host.Quit(); break;
            default: Console.WriteLine($"unknown command '{w[0]}'"); break;
        }
    }

    /// <summary>
    /// Invariant culture means "0.2" parses with a dot whatever the system locale is.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Enum.Parse is case-sensitive here, so names must match KeyCode exactly, such as Space, F12
    /// or UpArrow.
    /// </summary>
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s);
}
