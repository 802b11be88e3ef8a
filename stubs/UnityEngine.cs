// Stand-in for the Unity engine: the members that the program calls, and its messages sent as the engine sends them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

public enum KeyCode
{
    None,
    Escape,
    Q,
    E,
    F11,
    F12
}

public class Object
{
    public string name;
    internal bool kept;

    public static void DontDestroyOnLoad(Object target)
    {
        target.kept = true;
    }

    /// <summary>
    /// Only a texture loses its data and any other object stays as it is, unlike Unity, which
    /// destroys whatever object it is given.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is Texture2D texture)
            texture.data = null;
    }
}

public class GameObject : Object
{
    public static List<GameObject> all = new List<GameObject>();
    public List<Component> components = new List<Component>();
    public bool activeSelf = true;
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public static GameObject Find(string name)
    {
        return all.Find(o => o.name == name && o.activeSelf);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public void SetActive(bool value)
    {
        activeSelf = value;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
}

public class Transform : Component
{
    public Transform parent;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public static void print(object message)
    {
        Debug.Log(message);
    }
}

public class Material : Object
{
    public Texture2D mainTexture;
}

public class MeshRenderer : Component
{
    public Material material = new Material();
}

public class Texture2D : Object
{
    public byte[] data;

    public Texture2D(int width, int height)
    {
    }

    /// <summary>
    /// Any bytes are accepted and true is returned, unlike Unity, which returns false when the data
    /// is not an image it can decode.
    /// </summary>
    public bool LoadImage(byte[] data)
    {
        this.data = data;
        return true;
    }
}

public static class Screen
{
    public static int width = 1920, height = 1080;
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }

    public static void LogWarning(object message)
    {
        Console.WriteLine(message);
    }

    public static void LogError(object message)
    {
        Console.WriteLine(message);
    }
}

public static class Input
{
    internal static KeyCode key;

    public static bool GetKeyDown(KeyCode code)
    {
        return code == key;
    }

    /// <summary>
    /// Up reports the same key as down in the same frame, unlike Unity, which reports it in the
    /// frame the key is released.
    /// </summary>
    public static bool GetKeyUp(KeyCode code)
    {
        return code == key;
    }
}

public static class Application
{
    public static string dataPath = AppContext.BaseDirectory;
    public static bool quitting;

    public static void Quit()
    {
        quitting = true;
    }
}

public static class PlayerPrefs
{
    /// <summary>
    /// Nothing is deleted here, unlike Unity, which removes every stored preference.
    /// </summary>
    public static void DeleteAll()
    {
    }
}

public static class JsonUtility
{
    public static T FromJson<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}

public static class Engine
{
    public static ConcurrentQueue<string> Keys = new ConcurrentQueue<string>();

    internal static List<MonoBehaviour> Behaviours()
    {
        return GameObject.all.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
    }

    internal static void Send(IEnumerable<MonoBehaviour> behaviours, string message, params object[] args)
    {
        foreach (MonoBehaviour b in behaviours)
        {
            try
            {
                b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    public static void Frame()
    {
        if (Keys.TryDequeue(out string line))
        {
            if (line == "focus")
                Send(Behaviours(), "OnApplicationFocus", true);
            Enum.TryParse(line, out Input.key);
        }
        List<MonoBehaviour> fresh = Behaviours().FindAll(b => !b.started);
        fresh.ForEach(b => b.started = true);
        Send(fresh, "Start");
        Send(Behaviours().FindAll(b => b.started && b.gameObject.activeSelf), "Update");
        Input.key = KeyCode.None;
    }

    public static void Quit()
    {
        Send(Behaviours(), "OnApplicationQuit");
        Send(Behaviours(), "OnDisable");
    }
}
