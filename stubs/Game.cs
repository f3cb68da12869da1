// Plain stand-ins for the game's two patched classes (not rebuilt): each returns its key. Not
// inlined, so callers compiled before PatchAll still reach the postfix.
using System.Runtime.CompilerServices;

public static class Localization
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string Get(string key) { return key; }
}

public static class SDDialogueManager
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string LocalizedText(string key) { return key; }
}
