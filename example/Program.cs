/*
 * Drives the game from standard input at real-time pace. Main registers the scenes, loads scene 0,
 * steps one frame and snapshots the shown texts. Each input line becomes words for Run, which
 * turns them into mouse positions, presses and frame steps through Host. After each line, Main
 * prints the texts that differ from the last snapshot and keeps the new one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays Unity's part: registers the scenes, loads scene 0, runs the frames in real time and reads
/// commands, one a line, until its input ends: wait S, click X Y, drag X1 Y1 X2 Y2, press NAME, show.
/// Screen points count from the bottom left. After each command it prints the texts that changed.
/// </summary>
public static class Program
{
    static readonly Stopwatch s_clock = Stopwatch.StartNew();
    /// <summary>
    /// The clock time when the next frame is due. It advances by FrameTime each frame, so sleep
    /// overshoot does not build up as drift.
    /// </summary>
    static double s_nextFrame;

    /// <summary>One frame, taking 1/60 s of real time.</summary>
    static void Frame()
    {
        Host.Step();
        s_nextFrame += Host.FrameTime;
        double wait = s_nextFrame - s_clock.Elapsed.TotalSeconds;
        // When a frame is already late, the deadline resets to now rather than running frames back
        // to back to catch up.
        if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        else s_nextFrame = s_clock.Elapsed.TotalSeconds;
    }

    static void Frames(float seconds)
    {
        // For example, "wait 0.5" runs 30 frames, and anything under half a frame runs none.
        for (int i = 0; i < Math.Round(seconds / Host.FrameTime); i++) Frame();
    }

    static float Number(string text)
    {
        // A malformed number throws FormatException, which Main reports before reading the next
        // line.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Frames(Number(words[1]));
                break;
            case "click":
                Vector2 at = new Vector2(Number(words[1]), Number(words[2]));
                Host.SetMouse(at, true);
                // The held frame and the release frame come separately, so the press and the
                // release are seen in different frames.
                Frame();
                Host.SetMouse(at, false);
                Frame();
                break;
            case "drag":
                Vector2 from = new Vector2(Number(words[1]), Number(words[2])), to = new Vector2(Number(words[3]), Number(words[4]));
                Host.SetMouse(from, true);
                Frame();
                // Runs 30 frames, half a second in all; a drag from 0 0 to 300 0 moves 10 points a
                // frame.
                for (int i = 1; i <= 30; i++)
                {
                    Host.SetMouse(from + (to - from) * (i / 30f), true);
                    Frame();
                }
                Host.SetMouse(to, false);
                Frame();
                break;
            case "press":
                if (!Host.Press(words[1])) Console.WriteLine(words[1] + " is not interactable");
                break;
            case "show":
                Console.Write(Host.Describe());
                break;
            default:
                Console.WriteLine("commands: wait S | click X Y | drag X1 Y1 X2 Y2 | press NAME | show");
                break;
        }
    }

    public static void Main()
    {
        Scenes.Register();
        Application.LoadLevel(0);
        Frame();
        List<KeyValuePair<string, string>> texts = Host.Texts();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
            List<KeyValuePair<string, string>> now = Host.Texts();
            // Except compares name and text pairs, so a new or changed text is printed but a text
            // that disappeared is not.
            foreach (KeyValuePair<string, string> text in now.Except(texts)) Console.WriteLine("  " + text.Key + ": " + text.Value);
            texts = now;
        }
    }
}
