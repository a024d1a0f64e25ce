// The player's commands, one a line: screen, click, touch, wait, pause, resume (quit ends Program).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    // The game time of one frame, in seconds.
    const float FrameStep = 0.1f;

    // Runs one command and returns what it shows.
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null: return string.Empty;
            case "screen": return Screen();
            case "click" when words.Length > 1: return Click(words[1], words.Length > 2 ? words[2] : null);
            case "touch" when words.Length > 1:
                var chara = Active().Select(g => g.GetComponent<CharaObject>()).Where(c => c != null).ElementAtOrDefault(int.Parse(words[1]));
                if (chara == null) return "no such character\n";
                chara.OnPointerEnter(new PointerEventData());
                return string.Empty;
            case "wait" when words.Length > 1:
                var frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameStep);
                for (var i = 0; i < frames; i++) Engine.RunFrame(FrameStep);
                return string.Empty;
            case "pause": Engine.SendPause(true); return string.Empty;
            case "resume": Engine.SendPause(false); return string.Empty;
            default: return "unknown command: " + line + "\n";
        }
    }

    // Every active object, parents before their children.
    public static IEnumerable<GameObject> Active() => Engine.roots.SelectMany(Active);

    static IEnumerable<GameObject> Active(GameObject gameObject) => gameObject.activeSelf
        ? new[] { gameObject }.Concat(gameObject.transform.children.SelectMany(c => Active(c.gameObject)))
        : Enumerable.Empty<GameObject>();

    static string Screen()
    {
        var screen = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        foreach (var gameObject in Active())
        {
            var depth = 0;
            for (var parent = gameObject.transform.parent; parent != null; parent = parent.parent) depth++;
            screen.Append(' ', depth * 2).Append(gameObject.name);
            var text = gameObject.GetComponent<Text>();
            if (text != null) screen.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var graphic = gameObject.GetComponent<Graphic>();
            if (graphic != null && !(graphic is Text) && graphic.enabled)
            {
                screen.Append(' ').Append(graphic.color);
                var picture = (graphic as Image)?.sprite?.name ?? (graphic as RawImage)?.texture?.name;
                if (picture != null) screen.Append(' ').Append(picture);
            }
            var scale = gameObject.transform.localScale;
            if (scale.x != 1 || scale.y != 1 || scale.z != 1) screen.Append(" scale ").Append(scale);
            screen.Append('\n');
        }
        return screen.ToString();
    }

    // What a Button's On Click does: calls the public method of the first (or the N-th) such component.
    static string Click(string target, string argument)
    {
        var dot = target.LastIndexOf('.');
        if (dot < 0) return "click Component.Method [argument]\n";
        var name = target.Substring(0, dot);
        var index = 0;
        if (name.Contains('#'))
        {
            index = int.Parse(name.Substring(name.IndexOf('#') + 1));
            name = name.Substring(0, name.IndexOf('#'));
        }
        var component = Active().SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(c => c.GetType().Name == name).ElementAtOrDefault(index);
        var method = component?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (argument == null ? 0 : 1));
        if (method == null) return "nothing to click: " + target + "\n";
        var parameters = method.GetParameters();
        var arguments = parameters.Length == 0 ? new object[0]
            : new[] { parameters[0].ParameterType == typeof(int) ? int.Parse(argument) : (object)argument };
        try
        {
            method.Invoke(component, arguments);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException);
        }
        return string.Empty;
    }
}
