// The start: plays Unity's part for the game's scripts. It registers the scene list, loads scene 0
// and runs frames; standard input stands in for the touch screen and the display, one command a
// line (README, "Start"):
//   Target.Method [args]   call a public method on the active component named by Target (a
//                          component type, or an object's name where several share a type)
//   press X Y / release    hold and lift the pointer at screen position X Y
//   key NAME               press a key for one frame (Escape is Android's back key)
//   wait S                 run S seconds of game time
//   screen                 print the active objects of the scene with their texts and toggles
//   quit                   (or the end of input) OnApplicationPause / OnApplicationQuit, then exit
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try
            {
                Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
        }
        Engine.ApplicationPause(true);
        Engine.ApplicationQuit();
        Engine.Step();
        return 0;
    }

    static void Execute(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "press":
                Engine.Press(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Engine.Step();
                return;
            case "release":
                Engine.Release();
                Engine.Step();
                return;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.Step();
                return;
            case "screen":
                Screen();
                return;
        }
        int dot = words[0].LastIndexOf('.');
        if (dot <= 0) throw new ArgumentException("unknown command " + words[0]);
        Call(words[0].Substring(0, dot), words[0].Substring(dot + 1), words.Skip(1).ToArray());
        Engine.Step();
    }

    /// <summary>
    /// Calls the public method on the active component that Target names, as a tap on the button
    /// wired to it would.
    /// </summary>
    public static object Call(string target, string method, params string[] args)
    {
        var components = Engine.LiveObjects().SelectMany(go => go.GetComponents<Component>()).ToList();
        Component c = components.FirstOrDefault(x => x.gameObject.name == target && x.GetType().GetMethods().Any(m => m.Name == method))
            ?? components.FirstOrDefault(x => x.GetType().Name == target);
        if (c == null) throw new ArgumentException("no active " + target);
        MethodInfo info = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
        if (info == null) throw new ArgumentException(c.GetType().Name + " has no " + method + " with " + args.Length + " arguments");
        var parameters = info.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            values[i] = type.IsEnum ? Enum.Parse(type, args[i]) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
        }
        return info.Invoke(info.IsStatic ? null : c, values);
    }

    static void Screen()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Engine.LiveObjects())
        {
            string line = "";
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text text && !string.IsNullOrEmpty(text.text)) line += " \"" + text.text.Replace("\n", " ") + "\"";
                else if (c is Toggle toggle) line += " [" + (toggle.isOn ? "x" : " ") + "]";
                else if (c is MonoBehaviour && c.GetType().Assembly != typeof(Component).Assembly) line += " <" + c.GetType().Name + ">";
            }
            if (line.Length > 0) Console.WriteLine("  " + Path(go.transform) + line);
        }
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
