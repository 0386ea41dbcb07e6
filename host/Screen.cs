using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The screen as text: the visible UI texts, their paths, and what changed between two looks.
public static class HostScreen
{
    // Visible = its object is active in the hierarchy, the Text is enabled, not faded out (alpha 0)
    // and its text not empty.
    public static bool Visible(Text t)
    {
        return t != null && t.gameObject.activeInHierarchy && t.enabled && t.color.a > 0f && !string.IsNullOrEmpty(t.text);
    }

    // Every visible Text with its current text, in object creation order.
    public static List<KeyValuePair<Text, string>> Texts()
    {
        var list = new List<KeyValuePair<Text, string>>();
        foreach (GameObject go in Engine.AllObjects())
        {
            if (go == null || !go.activeInHierarchy) continue;
            foreach (Text t in go.GetComponents<Text>())
                if (Visible(t)) list.Add(new KeyValuePair<Text, string>(t, t.text));
        }
        return list;
    }

    public static Dictionary<Text, string> Snapshot()
    {
        var d = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
        foreach (var kv in Texts()) d[kv.Key] = kv.Value;
        return d;
    }

    // Lines for texts that appeared or changed, then for those that were hidden (unless the old
    // ones all went away with a scene load).
    public static List<string> Diff(Dictionary<Text, string> before, Dictionary<Text, string> after, bool sceneLoaded)
    {
        var lines = new List<string>();
        foreach (var kv in after)
        {
            string old;
            if (!before.TryGetValue(kv.Key, out old) || old != kv.Value)
                lines.Add(Path(kv.Key.gameObject) + ": " + OneLine(kv.Value));
        }
        if (!sceneLoaded)
        {
            foreach (var kv in before)
            {
                if (after.ContainsKey(kv.Key)) continue;
                // A destroyed Text compares equal to null; its path can no longer be read.
                if (kv.Key == null) continue;
                lines.Add(Path(kv.Key.gameObject) + ": (hidden)");
            }
        }
        return lines;
    }

    public static string Path(GameObject go)
    {
        var sb = new StringBuilder(go.name);
        Transform p = go.transform.parent;
        while (p != null)
        {
            sb.Insert(0, p.name + "/");
            p = p.parent;
        }
        return sb.ToString();
    }

    public static string OneLine(string text)
    {
        return text.Replace("\r", "").Replace("\n", " | ");
    }

    public static string Vec(Vector3 v)
    {
        // Rounding would print -0 for tiny negatives.
        if (System.Math.Abs(v.x) < 0.005f) v.x = 0;
        if (System.Math.Abs(v.y) < 0.005f) v.y = 0;
        if (System.Math.Abs(v.z) < 0.005f) v.z = 0;
        return "(" + v.x.ToString("0.##", CultureInfo.InvariantCulture) + ", "
            + v.y.ToString("0.##", CultureInfo.InvariantCulture) + ", "
            + v.z.ToString("0.##", CultureInfo.InvariantCulture) + ")";
    }
}
