// Stand-ins for the game's Unity plugins: ArabicSupport (imported, nothing in it used), Easy Save (ES3,
// ES2: keys kept in a file in the data folder), UniClipboard (prints the text) and the store plugin on
// the "In App Store" object, which answers every purchase unpaid.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace ArabicSupport
{
    /// <summary>The namespace that two scripts import; the scripts use nothing in it.</summary>
    public static class ArabicSupportStandIn { }
}

/// <summary>
/// Easy Save 3: a List&lt;GameObject&gt; is kept as its objects, each once, with name, tag, active,
/// parent within the list, local position, rotation and scale and SpriteRenderer colour; Load makes
/// them again as new objects in the scene and returns them in the saved order.
/// </summary>
public static class ES3
{
    static string _file => Path.Combine(PlayerLoop.DataPath, "SaveFile.es3");
    static JsonObject _read() => File.Exists(_file) ? JsonNode.Parse(File.ReadAllText(_file)).AsObject() : new JsonObject();

    public static bool KeyExists(string key) => _read().ContainsKey(key);

    public static void DeleteKey(string key)
    {
        var keys = _read();
        if (keys.Remove(key)) File.WriteAllText(_file, keys.ToJsonString());
    }

    public static void Save<T>(string key, T value)
    {
        var list = (List<GameObject>)(object)value;
        var objects = list.Distinct().ToList();
        var saved = new JsonArray();
        foreach (var g in objects)
        {
            var t = g.transform;
            saved.Add(new JsonObject
            {
                ["name"] = g.name, ["tag"] = g.tag, ["active"] = g.activeSelf,
                ["parent"] = t.parent == null ? -1 : objects.IndexOf(t.parent.gameObject),
                ["transform"] = new JsonArray(t.localPosition.x, t.localPosition.y, t.localPosition.z, t.localRotation.x,
                    t.localRotation.y, t.localRotation.z, t.localRotation.w, t.localScale.x, t.localScale.y, t.localScale.z),
                ["color"] = g.GetComponent<SpriteRenderer>() is SpriteRenderer r ? new JsonArray(r.color.r, r.color.g, r.color.b, r.color.a) : null
            });
        }
        var keys = _read();
        keys[key] = new JsonObject { ["objects"] = saved, ["order"] = new JsonArray(list.Select(g => (JsonNode)objects.IndexOf(g)).ToArray()) };
        File.WriteAllText(_file, keys.ToJsonString());
    }

    public static T Load<T>(string key)
    {
        var keys = _read();
        if (!keys.ContainsKey(key)) throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"SaveFile.es3\"");
        var saved = keys[key]["objects"].AsArray();
        var objects = saved.Select(s => new GameObject((string)s["name"]) { tag = (string)s["tag"] }).ToList();
        for (int i = 0; i < objects.Count; i++)
        {
            var s = saved[i];
            var f = s["transform"].AsArray().Select(n => (float)n).ToArray();
            int parent = (int)s["parent"];
            if (parent >= 0) objects[i].transform.SetParent(objects[parent].transform);
            objects[i].transform.localPosition = new Vector3(f[0], f[1], f[2]);
            objects[i].transform.localRotation = new Quaternion(f[3], f[4], f[5], f[6]);
            objects[i].transform.localScale = new Vector3(f[7], f[8], f[9]);
            if (s["color"] is JsonArray c)
                objects[i].AddComponent<SpriteRenderer>().color = new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
        }
        for (int i = 0; i < objects.Count; i++) objects[i].SetActive((bool)saved[i]["active"]);
        return (T)(object)keys[key]["order"].AsArray().Select(n => objects[(int)n]).ToList();
    }
}

/// <summary>Easy Save 2: Load&lt;string&gt; returns the text kept at that path in the data folder.</summary>
public static class ES2
{
    public static T Load<T>(string identifier) => (T)(object)File.ReadAllText(Path.Combine(PlayerLoop.DataPath, identifier));
}

public static class UniClipboard
{
    public static void SetText(string str) => PlayerLoop.Print("clipboard: " + str);
}

/// <summary>The store plugin: every purchase is answered unpaid, to TestPay on the "Pay" object.</summary>
public class InAppStore : MonoBehaviour
{
    void _buy()
    {
        GameObject.Find("Pay").SendMessage("_buyResultFailed");
    }
}
