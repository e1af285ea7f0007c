using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using OHM.UnityToolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's commands: frames, settle, drag, call, key, apppause and show, each echoed as it runs.
/// </summary>
public class HostCommands
{
    public const float FrameTime = 1f / 60f;

    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null) Execute(line);
    }

    public void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0) return;
        Console.WriteLine("> " + line);
        if (line.StartsWith("#")) return;
        var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var f = CultureInfo.InvariantCulture;
        switch (p[0])
        {
            case "frames":
                Frames(int.Parse(p[1]));
                break;
            case "settle":
                Settle();
                break;
            case "drag":
                Drag(float.Parse(p[1], f), float.Parse(p[2], f), float.Parse(p[3], f), float.Parse(p[4], f));
                break;
            case "call":
                Call(p[1], p.Length > 2 ? string.Join(" ", p.Skip(2)) : null);
                break;
            case "key" when p.Length > 1 && p[1] == "escape":
                Input.PressKey(KeyCode.Escape);
                Frames(1);
                break;
            case "apppause":
                EngineLoop.ApplicationPause(bool.Parse(p[1]));
                Frames(1);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.RunFrame(FrameTime);
    }

    /// <summary>Runs until the game can shoot again or has stopped, then lets the counters finish.</summary>
    public void Settle()
    {
        var core = UnityEngine.Object.FindObjectOfType<CoreGameController>();
        for (int i = 0; i < 60 * 120; i++)
        {
            Frames(1);
            if (core == null || !core.Started || core.Paused || core.GameState.gameOver || core.CanShoot) break;
        }
        Frames(60);
    }

    /// <summary>Presses at a world point, moves over a few frames and releases at another.</summary>
    public void Drag(float x1, float y1, float x2, float y2)
    {
        var cam = Camera.main;
        Input.mousePosition = cam.WorldToScreenPoint(new Vector3(x1, y1));
        Input.SetMouseButton(true);
        Frames(1);
        for (int i = 1; i <= 5; i++)
        {
            Input.mousePosition = cam.WorldToScreenPoint(Vector3.Lerp(new Vector3(x1, y1), new Vector3(x2, y2), i / 5f));
            Frames(1);
        }
        Input.SetMouseButton(false);
        Frames(1);
    }

    /// <summary>
    /// Does what a button, toggle or editor menu does: calls Method on the i-th object of Type, active
    /// scene objects first, then inactive ones, then assets.
    /// </summary>
    public void Call(string target, string arg)
    {
        var parts = target.Split('.');
        int index = parts.Length == 3 ? int.Parse(parts[1]) : 0;
        var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == parts[0]);
        var objects = type == null ? new List<object>() : Objects(type);
        if (index >= objects.Count)
        {
            Console.WriteLine("no object " + parts[0] + " #" + index);
            return;
        }
        var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == parts[parts.Length - 1] && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null)
        {
            Console.WriteLine("no method " + target);
            return;
        }
        var args = arg == null ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            var result = method.Invoke(method.IsStatic ? null : objects[index], args);
            if (method.ReturnType != typeof(void)) Console.WriteLine("= " + result);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    private static List<object> Objects(Type type)
    {
        var live = EngineLoop.SceneObjects.ToList();
        var comps = live.Where(g => g.activeInHierarchy).Concat(live.Where(g => !g.activeInHierarchy))
            .SelectMany(g => g.GetComponents<Component>()).Where(type.IsInstanceOfType).Cast<object>();
        return comps.Concat(EngineLoop.Assets.Where(type.IsInstanceOfType)).ToList();
    }

    /// <summary>Prints the screen: shown menus, texts, images, sprites with their position, animator parameters and drawn lines.</summary>
    public void Show()
    {
        foreach (var go in EngineLoop.SceneObjects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
        {
            Show(go.transform, "");
        }
    }

    private static void Show(Transform t, string parentPath)
    {
        if (!t.gameObject.activeInHierarchy) return;
        string path = t.name == "Content" || (t.parent == null && t.name == "Scene") ? parentPath : parentPath.Length == 0 ? t.name : parentPath + "/" + t.name;
        foreach (var c in t.GetComponents<Component>())
        {
            string line = c switch
            {
                UIMenuBase m when m.IsShown => "menu " + path,
                TMP_Text text => "text " + path + ": " + text.text,
                Text text => "text " + path + ": " + text.text,
                TextMesh mesh => "text " + path + ": " + mesh.text + " size " + mesh.fontSize + " " + mesh.color,
                Image image => "image " + path + ": " + (image.sprite == null ? "-" : image.sprite.name) + " " + image.color
                    + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""),
                SpriteRenderer sr when sr.enabled => "sprite " + path + ": " + (sr.sprite == null ? "-" : sr.sprite.name) + " " + sr.color + " at " + (Vector2)sr.transform.position,
                Animator a when a.Parameters.Count > 0 => "animator " + path + ": " + string.Join(" ", a.Parameters.Select(kv => kv.Key + "=" + kv.Value)),
                LineRenderer lr when lr.enabled && lr.Positions.Length > 1 => "line " + path + ": " + (Vector2)lr.Positions[0] + " -> " + (Vector2)lr.Positions[lr.Positions.Length - 1] + " " + lr.colorGradient.color,
                _ => null,
            };
            if (line != null) Console.WriteLine(line);
        }
        foreach (Transform child in t) Show(child, path);
    }
}
