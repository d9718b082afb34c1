// Stand-in for the Unity engine, which is not rebuilt here: a plain replacement written from what
// the game's scripts call (objects, components, the frame loop, a little 2D physics), plus Engine,
// the little a host needs to build scenes and drive the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public class Object
{
    public string name;

    /// <summary>Only whole objects are destroyed: they leave the scene at the end of the frame once t has passed.</summary>
    public static void Destroy(Object obj, float t = 0f)
    {
        GameObject gameObject = (GameObject)obj;
        gameObject.destroyAt = Math.Min(gameObject.destroyAt, Time.time + t);
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
        copy.transform.position = position;
        copy.transform.localScale = original.transform.localScale;
        foreach (Component component in original.components.Skip(1))
            copy.Add((Component)component.MemberwiseClone());
        return copy;
    }

    public static T FindObjectOfType<T>() => Engine.Live().OfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public readonly Transform transform = new Transform();
    internal readonly List<Component> components = new List<Component>();
    internal float destroyAt = float.MaxValue;

    /// <summary>A prefab is a template outside the scene: it is never updated or touched.</summary>
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        Add(transform);
        if (!prefab)
            Engine.objects.Add(this);
    }

    public bool activeInHierarchy => Engine.objects.Contains(this);

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        if (activeInHierarchy && !Engine.loading)
            Engine.Send(component, "Awake");
        return component;
    }

    internal void SendMessage(string method, object argument = null)
    {
        foreach (Component component in components.ToList())
            Engine.Send(component, method, argument);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public bool enabled = true;
    internal bool started;

    public Transform transform => gameObject.transform;
    public new string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
    public Vector3 position;
    public Vector3 localScale = Vector3.one;
}

public class Camera : Component
{
    public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault(camera => camera.CompareTag("MainCamera"));
}

public class SpriteRenderer : Component
{
    public bool flipX;
}

public class Animator : Component
{
    readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

    public void SetBool(string name, bool value) => parameters[name] = value;

    public void SetTrigger(string name) => parameters[name] = true;

    public bool GetBool(string name) => parameters.GetValueOrDefault(name);
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public float this[int index] => index == 0 ? x : y;

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 down => new Vector2(0, -1);
    public static Vector2 left => new Vector2(-1, 0);
    public static Vector2 right => new Vector2(1, 0);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static float Distance(Vector3 a, Vector3 b) =>
        MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        t = Mathf.Clamp(t, 0, 1);
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color red => new Color(1, 0, 0, 1);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

    public static float Abs(float f) => Math.Abs(f);
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    /// <summary>The int form excludes max; the float form includes it.</summary>
    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    /// <summary>Every frame takes this fixed step.</summary>
    public const float step = 0.02f;

    public static float time { get; internal set; }
}

public enum KeyCode
{
    A, D, W, Space
}

public static class Input
{
    /// <summary>The keys the host holds down.</summary>
    public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);

    /// <summary>Only the "Horizontal" axis is set up: D minus A.</summary>
    public static float GetAxis(string axisName) => (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    /// <summary>Nothing is drawn: there is no renderer.</summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
    }
}

public static class Application
{
    public static void Quit() => Engine.quit = true;
}

/// <summary>The host's side: the scenes it registers, the objects of the current scene and the frame loop.</summary>
public static class Engine
{
    public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static readonly List<GameObject> objects = new List<GameObject>();
    public static string scene;
    public static Action<string> loaded;
    public static bool quit;
    internal static bool loading;
    internal static string next;

    public static List<Component> Live() => objects.SelectMany(gameObject => gameObject.components).ToList();

    public static void Reset()
    {
        objects.Clear();
        Input.held.Clear();
        Time.time = 0;
        quit = false;
        next = null;
    }

    /// <summary>Every object of the scene goes, then the named scene is built and woken.</summary>
    public static void Load(string name)
    {
        foreach (GameObject gameObject in objects.ToList())
            gameObject.SendMessage("OnDestroy");
        objects.Clear();
        loading = true;
        scenes[name]();
        loading = false;
        foreach (Component component in Live())
            Send(component, "Awake");
        scene = name;
        loaded?.Invoke(name);
    }

    /// <summary>One frame: Start, physics and contacts, the host's input, Update, LateUpdate, then what was destroyed goes and a scene asked for loads.</summary>
    public static void Frame(Action input = null)
    {
        foreach (Component component in Live().Where(component => !component.started))
        {
            component.started = true;
            Send(component, "Start");
        }
        Physics2D.Step();
        input?.Invoke();
        foreach (Component component in Live())
            Send(component, "Update");
        foreach (Component component in Live())
            Send(component, "LateUpdate");
        foreach (GameObject gameObject in objects.Where(gameObject => gameObject.destroyAt <= Time.time).ToList())
        {
            objects.Remove(gameObject);
            gameObject.SendMessage("OnDestroy");
        }
        Time.time += Time.step;
        if (next == null)
            return;
        string name = next;
        next = null;
        Load(name);
    }

    /// <summary>Calls the method of that name, public or private, as the engine's messages do.</summary>
    internal static void Send(Component component, string method, object argument = null)
    {
        MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        info?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] { argument }, null);
    }
}
