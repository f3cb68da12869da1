/*
 * A BepInEx plugin that replaces game text with Japanese strings read from two tab-separated
 * files, and adds OS fonts as fallbacks so those glyphs can render. Awake reads the config, fills
 * the ui and dialogue tables, applies the Harmony patches and hooks scene loads. Update repeats
 * the font pass about every three seconds. The two postfixes run after the game's own lookups,
 * record each key when dump mode is on, and replace the result only when the matching table holds
 * that key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DeadAge2JP
{
    [BepInPlugin("torvalio.deadage2.jp", "Dead Age 2 JP", "0.1.0")]
    public class Plugin : BaseUnityPlugin
    {
        internal static ManualLogSource Log;
        internal static string Dir;
        internal static bool DumpMode;
        internal static string[] FontFamilies;

        private float timer;

        private void Update()
        {
            // Unscaled time keeps the timer running even when the game's timeScale is zero.
            timer += Time.unscaledDeltaTime;
            if (timer > 3f)
            {
                timer = 0f;
                FontFix.Apply();
            }
        }

        private void Awake()
        {
            Log = Logger;
            Dir = Path.GetDirectoryName(Info.Location);
            DumpMode = Config.Bind("Debug", "DumpUsedKeys", false,
                "表示に使われたキーを used_keys.txt に書き出す").Value;
            Dict.Load(Path.Combine(Dir, "ja_ui.tsv"), Dict.ui);
            Dict.Load(Path.Combine(Dir, "ja_dialogue.tsv"), Dict.dlg);
            // This must be set before the first FontFix.Apply below, because Apply reads it and
            // marks each font done even if the pass throws. Entries are split on commas with no
            // trimming.
            FontFamilies = Config.Bind("Font", "Families",
                "Yu Gothic UI,Meiryo UI,Meiryo,MS Gothic",
                "足りない文字の補いに使う OS フォント（優先順）")
                .Value.Split(',');
            new Harmony("torvalio.deadage2.jp").PatchAll();
            SceneManager.sceneLoaded += (s, m) => FontFix.Apply();
            FontFix.Apply();
            Log.LogInfo("Dead Age 2 JP loaded: ui " + Dict.ui.Count + " / dialogue " + Dict.dlg.Count);
        }
    }

    internal static class FontFix
    {
        private static readonly HashSet<int> done = new HashSet<int>();

        public static void Apply()
        {
            foreach (var f in Resources.FindObjectsOfTypeAll<Font>())
            {
                // HashSet.Add returns false for a font already handled, so each font is changed at
                // most once, including one whose update failed.
                if (f == null || !done.Add(f.GetInstanceID())) continue;
                try
                {
                    // The font's existing names stay first and configured families are appended in
                    // order, skipping blanks and duplicates. For example, ["Arial"] with the
                    // defaults becomes Arial/Yu Gothic UI/Meiryo UI/Meiryo/MS Gothic.
                    var names = new List<string>(f.fontNames ?? new string[0]);
                    foreach (var n in Plugin.FontFamilies)
                        if (n.Length > 0 && !names.Contains(n)) names.Add(n);
                    f.fontNames = names.ToArray();
                    Plugin.Log.LogInfo("font fallback: " + f.name + " (dynamic=" + f.dynamic + ") -> " + string.Join("/", f.fontNames));
                }
                catch (Exception e)
                {
                    Plugin.Log.LogWarning("font " + f.name + ": " + e.Message);
                }
            }
        }
    }

    internal static class Dict
    {
        public static readonly Dictionary<string, string> ui = new Dictionary<string, string>();
        public static readonly Dictionary<string, string> dlg = new Dictionary<string, string>();
        private static readonly HashSet<string> used = new HashSet<string>();

        public static void Load(string path, Dictionary<string, string> map)
        {
            if (!File.Exists(path)) { Plugin.Log.LogWarning("not found: " + path); return; }
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
            {
                if (line.Length == 0 || line[0] == '#') continue;
                int tab = line.IndexOf('\t');
                // Only the first tab splits a line, so "menu.start\tはじめる" maps menu.start to はじめる.
                // Lines with no tab, an empty key or an empty value are skipped. A later duplicate
                // key overwrites an earlier one.
                if (tab <= 0 || tab == line.Length - 1) continue;
                map[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        public static bool Active() { return true; }

        public static void Note(string kind, string key)
        {
            if (!Plugin.DumpMode) return;
            // The kind is part of the set entry, so the same key used by both ui and dlg is
            // recorded twice. The file is appended across runs, and write errors are ignored.
            if (!used.Add(kind + "\t" + key)) return;
            try { File.AppendAllText(Path.Combine(Plugin.Dir, "used_keys.txt"), kind + "\t" + key + "\n", Encoding.UTF8); }
            catch { }
        }
    }

    [HarmonyPatch(typeof(Localization), "Get")]
    internal static class Patch_LocalizationGet
    {
        static void Postfix(string key, ref string __result)
        {
            if (string.IsNullOrEmpty(key)) return;
            Dict.Note("ui", key);
            string ja;
            // Active returns true in every case, so the table lookup alone decides whether the
            // game's result is replaced.
            if (Dict.ui.TryGetValue(key, out ja) && Dict.Active()) __result = ja;
        }
    }

    [HarmonyPatch(typeof(SDDialogueManager), "LocalizedText")]
    internal static class Patch_LocalizedText
    {
        static void Postfix(string key, ref string __result)
        {
            if (string.IsNullOrEmpty(key)) return;
            Dict.Note("dlg", key);
            string ja;
            // When the key is not in the table, the dialogue manager's own text is left unchanged.
            if (Dict.dlg.TryGetValue(key, out ja) && Dict.Active()) __result = ja;
        }
    }
}
