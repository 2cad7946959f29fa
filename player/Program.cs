/*
 * Runs the game in a console loop. A background thread queues each line read from standard input,
 * while the main thread builds the scenes and then steps one engine frame about every 16 ms,
 * taking at most one queued command per frame. A `wait` command holds back later commands while
 * frames keep running. The loop ends on `quit`, or once input has closed and every queued command
 * has been taken, and then calls Engine.Quit.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The console player: does Unity's part for the game's scripts. It builds the scenes, runs frames in real time
/// and takes one command a line from standard input (see README).
/// </summary>
public static class Program
{
    /// <summary>
    /// Commands stay queued until DateTime.Now reaches this time; its default, DateTime.MinValue,
    /// lets the first command run at once.
    /// </summary>
    private static DateTime waitUntil;

    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Engine.OnLog = line => Console.WriteLine(line);
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            // Once standard input ends, the queue is marked complete, so the main loop can see
            // IsCompleted and stop.
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Scenes.Start();
        Engine.Frame();
        while (true)
        {
            if (DateTime.Now >= waitUntil && commands.TryTake(out string command))
            {
                string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                {
                    if (words[0] == "quit") break;
                    Console.WriteLine("> " + command.Trim());
                    string answer = Run(words);
                    if (answer != null) Console.WriteLine(answer);
                }
            }
            else if (DateTime.Now >= waitUntil && commands.IsCompleted)
            {
                break;
            }
            Engine.Frame();
            Thread.Sleep(16);
        }
        Engine.Quit();
    }

    private static string Run(string[] words)
    {
        // The optional third word picks which match to act on. It is 1 when that word is missing
        // or not an integer, so both `click START` and `click START x` give 1.
        int n = words.Length > 2 && int.TryParse(words[2], out int index) ? index : 1;
        switch (words[0])
        {
            case "show":
                Console.Write(Engine.Show());
                return null;
            case "click" when words.Length > 1:
                return Engine.Click(words[1], n);
            case "touch" when words.Length > 1:
                return Engine.Touch(words[1], n);
            case "wait" when words.Length > 1 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds):
                waitUntil = DateTime.Now.AddSeconds(seconds);
                return null;
            case "pause":
                Engine.Pause(true);
                return null;
            case "resume":
                Engine.Pause(false);
                return null;
            default:
                return "commands: show | click NAME [N] | touch NAME [N] | wait SECONDS | pause | resume | quit";
        }
    }
}
