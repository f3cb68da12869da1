// Plays the host: BepInEx starting the plugin, and the game.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        // Created before Awake, standing for a font the game already has.
        new Font("Arial");
        var plugin = new DeadAge2JP.Plugin();
        plugin.SendMessage("Awake");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Limit 2 keeps spaces in the argument: "ui a b" looks up "a b".
            var cmd = line.Split(new[] { ' ' }, 2);
            var arg = cmd.Length > 1 ? cmd[1] : "";
            if (cmd[0] == "ui") Console.WriteLine(Localization.Get(arg));
            else if (cmd[0] == "dlg") Console.WriteLine(SDDialogueManager.LocalizedText(arg));
            else if (cmd[0] == "font") new Font(arg);
            else if (cmd[0] == "scene") SceneManager.LoadScene(arg);
            else if (cmd[0] == "wait")
            {
                // "wait 1.5" runs one Update as a 1.5 s frame; the invariant culture keeps the dot
                // a decimal point in any locale.
                Time.unscaledDeltaTime = float.Parse(arg, CultureInfo.InvariantCulture);
                plugin.SendMessage("Update");
            }
        }
    }
}
