// The start: does the engine's part. It sets the data folders, registers the scene builders and
// prefabs (Scenes.cs), loads Splash, runs frames of 1/30 s and reads typed commands, one a line.
// No game rule lives here: it builds objects, wires buttons to the handlers the code has, and pumps frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordgame");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": data = args[i + 1]; break;
                case "--lang": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1], true); break;
                case "--country": EuUserCheck.Country = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        Directory.CreateDirectory(data);
        Engine.Start(Path.Combine(AppContext.BaseDirectory, "Data"), data);
        Engine.SetScreenSize(1080, 1920);
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Splash);
        Engine.RunFrame();
        Engine.Pause(false); // as on a device, the engine sends OnApplicationPause(false) once when the app starts

        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            int hash = line.IndexOf('#');
            string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "tap": Tap(arg); break;
                case "wait":
                    for (float t = 0; t < float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture); t += Engine.FrameTime) Engine.RunFrame();
                    break;
                case "show": Show(); break;
                case "back": Engine.PressKey(KeyCode.Escape); break;
                case "pause": Engine.Pause(true); break;
                case "resume": Engine.Pause(false); break;
                case "offline": Engine.Online = false; break;
                case "online": Engine.Online = true; break;
                case "turn": Engine.SetScreenSize(Screen.height, Screen.width); break;
                case "quit": Engine.Quit(); return 0;
                default: Console.WriteLine("? " + words[0]); break;
            }
            Engine.RunFrame();
        }
        if (!Engine.HasQuit) Engine.Quit();
        return 0;
    }

    // Every active object in hierarchy order, with its path of names.
    static IEnumerable<(GameObject go, string path)> ActiveObjects()
    {
        var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
        foreach (GameObject root in roots)
            foreach (var item in Walk(root.transform, root.name))
                yield return item;
    }

    static IEnumerable<(GameObject, string)> Walk(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy) yield break;
        yield return (t.gameObject, path);
        for (int i = 0; i < t.childCount; i++)
            foreach (var item in Walk(t.GetChild(i), path + "/" + t.GetChild(i).name))
                yield return item;
    }

    static void Tap(string name)
    {
        GameObject go = ActiveObjects().Select(x => x.go).FirstOrDefault(g => g.name == name);
        if (go == null) { Console.WriteLine("tap: no active object named " + name); return; }
        var data = new PointerEventData();
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
    }

    static void Show()
    {
        foreach (var (go, path) in ActiveObjects())
        {
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            if (text == null && image == null) continue;
            string line = path;
            if (text != null) line += " text=\"" + text.text + "\"";
            if (image != null) line += " sprite=" + (image.sprite != null ? image.sprite.name : "none");
            Console.WriteLine(line);
        }
        foreach (string record in Engine.TakeRecords()) Console.WriteLine(record);
        Console.Out.Flush();
    }
}
