/*
 * Starts the plugin once, as the host does, and checks its text lookups, TSV rules, font fallback
 * and key dump through that shared static state. The static constructor writes the config and both
 * TSVs and redirects the console before Awake, because Awake reads those files and logs its load
 * counts.
 */
using System.IO;
using DeadAge2JP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PluginTests
{
    static readonly string Dir = System.AppContext.BaseDirectory;
    /// <summary>
    /// Field initializers run before the static constructor body, so this font exists before Awake.
    /// </summary>
    static readonly Font early = new Font("Arial");
    static readonly Plugin plugin;
    static readonly StringWriter log = new StringWriter();

    // The plugin's state is static, so it is started once, as the host does.
    static PluginTests()
    {
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText("BepInEx/config/torvalio.deadage2.jp.cfg", "[Debug]\nDumpUsedKeys = true\n[Font]\nFamilies = Meiryo,,Arial\n");
        // Lines in order: comment, blank, no tab, empty key, empty value, title, a value holding a
        // tab, and dup twice with the later one winning.
        File.WriteAllText(Path.Combine(Dir, "ja_ui.tsv"), "#c\tx\n\nnotab\n\tnokey\nempty\t\ntitle\tタイトル\ntabs\ta\tb\ndup\t1\ndup\t2\n");
        File.WriteAllText(Path.Combine(Dir, "ja_dialogue.tsv"), "hello\tこんにちは\n");
        File.Delete(Path.Combine(Dir, "used_keys.txt"));
        System.Console.SetOut(log);
        plugin = new Plugin();
        plugin.SendMessage("Awake");
    }

    [Fact]
    public void UiText()
    {
        Assert.Equal("タイトル", Localization.Get("title"));
        Assert.Equal("unknown", Localization.Get("unknown"));
        Assert.Null(Localization.Get(null));
    }

    [Fact]
    public void DialogueText()
    {
        Assert.Equal("こんにちは", SDDialogueManager.LocalizedText("hello"));
        // A key missing from the dialogue table comes back unchanged; ui entries are not shared
        // with it.
        Assert.Equal("title", SDDialogueManager.LocalizedText("title"));
    }

    [Fact]
    public void TsvRules()
    {
        // Only title, tabs and dup count; the other lines are skipped.
        Assert.Contains("loaded: ui 3 / dialogue 1", log.ToString());
        Assert.Equal("a\tb", Localization.Get("tabs"));
        Assert.Equal("2", Localization.Get("dup"));
    }

    [Fact]
    public void FontFallback()
    {
        Assert.Equal(new[] { "Arial", "Meiryo" }, early.fontNames);
        var loaded = new Font("Loaded");
        SceneManager.LoadScene("next");
        Assert.Equal(new[] { "Loaded", "Meiryo", "Arial" }, loaded.fontNames);
        var polled = new Font("Polled");
        // With 1 s frames, two updates (2 s) leave the font alone; one more 1.5 s frame brings the
        // total to 3.5 s and it gets the fallback.
        Time.unscaledDeltaTime = 1f;
        plugin.SendMessage("Update");
        plugin.SendMessage("Update");
        Assert.Equal(new[] { "Polled" }, polled.fontNames);
        Time.unscaledDeltaTime = 1.5f;
        plugin.SendMessage("Update");
        Assert.Equal(new[] { "Polled", "Meiryo", "Arial" }, polled.fontNames);
    }

    [Fact]
    public void KeyDump()
    {
        Localization.Get("title");
        Localization.Get("title");
        Localization.Get("untranslated");
        SDDialogueManager.LocalizedText("hello");
        var lines = File.ReadAllLines(Path.Combine(Dir, "used_keys.txt"));
        // title was asked twice here, yet must appear only once.
        Assert.Single(lines, l => l == "ui\ttitle");
        Assert.Contains("ui\tuntranslated", lines);
        Assert.Contains("dlg\thello", lines);
    }
}
