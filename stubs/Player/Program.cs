// The start: plays Unity's part for the game's scripts. It registers the scene list, loads scene 0
// and runs frames; standard input stands in for the touch screen and the display, one command a
// line (README, "Start"):
//   Target.Method [args]   call a public method on the active component named by Target (a
//                          component type, or an object's name where several share a type);
//                          Target#N is the Nth of its matches, numbered as `screen` shows them
//   press X Y / release    hold and lift the pointer at screen position X Y
//   key NAME               press a key for one frame (Escape is Android's back key)
//   wait S                 run S seconds of game time
//   screen                 print the active objects of the scene with their texts, toggles,
//                          images and game components
//   add Type [Target]      the Inspector's part, for samples: a new object holding that project
//                          component, wired as a scene is; or the component added to Target's object
//   set Target.field value set a serialized field (string, int, bool, enum, or a component named
//                          as a Target); a list or array field gets the value appended
//   quit                   (or the end of input) OnApplicationPause / OnApplicationQuit, then exit
using System;
using System.Collections;
using System.Collections.Generic;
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
            case "add":
                Add(words[1], words.Length > 2 ? words[2] : null);
                Engine.Step();
                return;
            case "set":
                Set(words[1], string.Join(" ", words.Skip(2)));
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
        Component c = Find(target, x => x.GetType().GetMethods().Any(m => m.Name == method));
        MethodInfo info = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
        if (info == null) throw new ArgumentException(c.GetType().Name + " has no " + method + " with " + args.Length + " arguments");
        var parameters = info.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++) values[i] = Value(parameters[i].ParameterType, args[i]);
        return info.Invoke(info.IsStatic ? null : c, values);
    }

    /// <summary>
    /// The active component that Target names: on an object of that name, one that fits; else one
    /// of that type. Target#N is the Nth of these (from 1, in the order `screen` prints them).
    /// </summary>
    static Component Find(string target, Func<Component, bool> fits)
    {
        int n = 1, hash = target.LastIndexOf('#');
        if (hash > 0 && int.TryParse(target.Substring(hash + 1), out int number)) (target, n) = (target.Substring(0, hash), number);
        var components = Engine.LiveObjects().SelectMany(go => go.GetComponents<Component>()).ToList();
        var matches = components.Where(x => x.gameObject.name == target && fits(x)).ToList();
        if (matches.Count == 0) matches = components.Where(x => x.GetType().Name == target).ToList();
        if (n < 1 || n > matches.Count) throw new ArgumentException("no active " + target + (n > 1 ? " #" + n : ""));
        return matches[n - 1];
    }

    /// <summary>A value typed as a command gives it: int, bool, enum or string, or a component named as a Target.</summary>
    static object Value(Type type, string text)
    {
        if (typeof(Component).IsAssignableFrom(type)) return Find(text, type.IsInstanceOfType);
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The Inspector's part, for samples: a new object holding the project component, as
    /// Resources gives it (wired as a scene is), in the active scene; or, with a Target, the
    /// component added to the Target's object, as Add Component does.
    /// </summary>
    static void Add(string type, string target)
    {
        if (target != null)
        {
            Type t = typeof(TitleManager).Assembly.GetTypes().FirstOrDefault(x => x.Name == type && typeof(Component).IsAssignableFrom(x));
            Find(target, x => true).gameObject.AddComponent(t ?? throw new ArgumentException("no component " + type));
        }
        else UnityEngine.Object.Instantiate(Resources.Load(type) ?? throw new ArgumentException("no component " + type));
    }

    /// <summary>
    /// Sets a field of a component, public or private, of its class or a base class, as the
    /// Inspector does; a list or array field gets the value appended, as a drag onto it does.
    /// </summary>
    static void Set(string targetField, string text)
    {
        int dot = targetField.LastIndexOf('.');
        if (dot <= 0) throw new ArgumentException("set Target.field value");
        string name = targetField.Substring(dot + 1);
        Component c = Find(targetField.Substring(0, dot), x => Scenes.Field(x.GetType(), name) != null);
        FieldInfo field = Scenes.Field(c.GetType(), name) ?? throw new ArgumentException(c.GetType().Name + " has no " + name);
        object old = field.GetValue(c);
        if (old is Array array)
        {
            Array more = Array.CreateInstance(field.FieldType.GetElementType(), array.Length + 1);
            array.CopyTo(more, 0);
            more.SetValue(Value(field.FieldType.GetElementType(), text), array.Length);
            field.SetValue(c, more);
        }
        else if (old is IList list) list.Add(Value(field.FieldType.GetGenericArguments()[0], text));
        else field.SetValue(c, Value(field.FieldType, text));
    }

    static void Screen()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        List<GameObject> objects = Engine.LiveObjects();
        var components = objects.SelectMany(go => go.GetComponents<Component>()).ToList();
        foreach (GameObject go in objects)
        {
            string line = "";
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text text && !string.IsNullOrEmpty(text.text)) line += " \"" + text.text.Replace("\n", " ") + "\"";
                else if (c is Toggle toggle) line += " [" + (toggle.isOn ? "x" : " ") + "]";
                else if (c is Image image) line += image.sprite == null ? " [image]" : " [image " + image.sprite.name + "]";
                else if (c is MonoBehaviour && c.GetType().Assembly != typeof(Component).Assembly)
                    line += " <" + c.GetType().Name + Number(components, c, x => x.GetType().Name == c.GetType().Name) + ">";
            }
            if (line.Length > 0) Console.WriteLine("  " + Path(go.transform, objects) + line);
        }
    }

    /// <summary>"#N" where several active ones share a name or type: N as Target#N counts it.</summary>
    static string Number<T>(List<T> all, T one, Func<T, bool> like)
    {
        var same = all.Where(like).ToList();
        return same.Count > 1 ? "#" + (same.IndexOf(one) + 1) : "";
    }

    static string Path(Transform t, List<GameObject> objects)
    {
        string name = t.name + Number(objects, t.gameObject, x => x.name == t.name);
        return t.parent == null ? name : Path(t.parent, objects) + "/" + name;
    }
}
