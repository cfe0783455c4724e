// The start: a console host doing the engine's part and no more. It boots the game as Unity would, runs frames
// until the first window is open and prints the screen, then takes one command a line from standard input:
//   <button name>  taps it          wait N    runs N seconds
//   win D K        the level's run ends in a win with D diamonds and K keys collected
//   lose           the level's run ends in a loss
//   focus off|on   the app loses or regains focus    pause on|off   the app is paused or comes back
// and prints the screen again after each.
using System;
using UnityEngine;

internal static class Program
{
    private static void Main()
    {
        new GameObject("ApplicationScene").AddComponent<ApplicationScene>();
        while (UIManager.Instance == null || UIManager.Instance.m_RootWindow.childCount == 0)
        {
            Host.Frame();
        }
        Host.Frame();
        Host.Screen();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "win":
                    GameManager.Instance.CurrentDiamond = int.Parse(words[1]);
                    GameManager.Instance.CurrentKey = int.Parse(words[2]);
                    GameManager.Instance.LevelOver(true);
                    break;
                case "lose":
                    GameManager.Instance.LevelOver(false);
                    break;
                case "focus":
                    Host.Focus(words[1] == "on");
                    break;
                case "pause":
                    Host.Pause(words[1] == "on");
                    break;
                default:
                    if (!Host.Click(words[0]))
                    {
                        Console.WriteLine("No button '" + words[0] + "' on the screen.");
                    }
                    break;
            }
            Host.Frame();
            Host.Screen();
        }
    }
}
