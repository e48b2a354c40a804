using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The typed commands: each does what the player, the phone or the engine would do, through PlayerLoop.</summary>
public static class Commands
{
    /// <summary>Registers the scenes, reads the data folder, loads scene 0 and gives the app its focus.</summary>
    public static void Launch(string dataPath, int seed)
    {
        Scenes.Register();
        PlayerLoop.Start(dataPath, seed);
        PlayerLoop.Focus(true);
    }

    /// <summary>Runs one command line; false once the run has ended.</summary>
    public static bool Run(string line)
    {
        var words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string Rest(int from) => string.Join(" ", line.Trim().Split(' ', from + 1, StringSplitOptions.RemoveEmptyEntries).Skip(from));
        switch (words[0])
        {
            case "wait": PlayerLoop.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "tap": PlayerLoop.Tap(Find(words[1])); break;
            case "click": PlayerLoop.Click(); break;
            case "key": PlayerLoop.Key(Enum.Parse<KeyCode>(words[1])); break;
            case "press":
                if (words[2] == "_buyResultOK" || words[2] == "_IE_SendPay")
                {
                    PlayerLoop.Print("only the store answers a purchase");
                    break;
                }
                string value = words.Length > 3 ? Rest(3) : null;
                if (!PlayerLoop.Press(Find(words[1]), words[2], t => Convert(value, t))) PlayerLoop.Print($"no {words[2]} on {words[1]}");
                break;
            case "type": Find(words[1]).GetComponent<InputField>().text = Rest(2); break;
            case "touch": PlayerLoop.Contact(Find(words[1]), Find(words[2])); break;
            case "move":
                Find(words[1]).transform.position = new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture),
                    float.Parse(Rest(3), CultureInfo.InvariantCulture), Find(words[1]).transform.position.z);
                break;
            case "focus": PlayerLoop.Focus(bool.Parse(words[1])); break;
            case "pause": PlayerLoop.Pause(bool.Parse(words[1])); break;
            case "offline": PlayerLoop.Reachability = NetworkReachability.NotReachable; break;
            case "online": PlayerLoop.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "show":
                foreach (var g in words.Length > 1 ? new[] { Find(words[1]) } : PlayerLoop.Roots.Where(r => r.activeSelf)) Show(g, 0);
                break;
            case "quit": return false;
            default: PlayerLoop.Print("unknown command: " + words[0]); break;
        }
        return !PlayerLoop.QuitRequested;
    }

    static GameObject Find(string name) => PlayerLoop.Named(name) ?? throw new ArgumentException("no object named " + name);

    static object Convert(string value, Type type)
    {
        if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(GameObject)) return Find(value);
        if (typeof(Component).IsAssignableFrom(type)) return Find(value).GetComponent(type);
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Prints what the screen shows of an object: its active subtree with texts and sprite names.</summary>
    static void Show(GameObject g, int depth)
    {
        if (!g.activeInHierarchy) return;
        var shown = new[]
        {
            g.GetComponent<Text>()?.text, g.GetComponent<TMPro.TextMeshProUGUI>()?.text, g.GetComponent<InputField>()?.text,
            g.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled && r.sprite != null ? "sprite " + r.sprite.name : null,
            g.GetComponent<Image>() is Image i && i.enabled && i.sprite != null ? "image " + i.sprite.name : null,
            g.GetComponent<ParticleSystem>() is ParticleSystem p ? $"particles {p.startColor} {p.burst.minCount}-{p.burst.maxCount}" : null
        }.Where(s => s != null);
        PlayerLoop.Print(new string(' ', depth * 2) + string.Join(" | ", new[] { g.name }.Concat(shown)));
        foreach (Transform child in g.transform) Show(child.gameObject, depth + 1);
    }
}
