// A stand-in for the Unity engine, not the engine: only the members that the game's scripts call,
// and what the start and the tests need to build, drive and read a scene. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    /// <summary>
    /// For a very short nonzero vector this scales it up to unit length, whereas Unity sets it to
    /// zero.
    /// </summary>
    public void Normalize() => this = this * (1 / MathF.Max(MathF.Sqrt(x * x + y * y), 1e-9f));
    public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public void Normalize() => this = this * (1 / MathF.Max(Distance(this, new Vector3()), 1e-9f));
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator *(float f, Vector3 v) => v * f;
}

public struct Quaternion
{
    /// <summary>
    /// This is all zeros, unlike Unity's identity (0, 0, 0, 1). Instantiate ignores rotation
    /// anyway.
    /// </summary>
    public static Quaternion identity => new Quaternion();
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Abs(float f) => MathF.Abs(f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
}

public static class Random
{
    static readonly System.Random generator = new System.Random();
    public static int Range(int min, int max) => generator.Next(min, max);

    public static Vector2 insideUnitCircle
    {
        get
        {
            float angle = generator.NextSingle() * 2 * MathF.PI, radius = MathF.Sqrt(generator.NextSingle());
            return new Vector2(radius * MathF.Cos(angle), radius * MathF.Sin(angle));
        }
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    public static float deltaTime, time, fixedDeltaTime = 0.02f, timeScale = 1;
}

public static class Input
{
    internal static bool pressed, down;
    public static Vector3 mousePosition;
    /// <summary>
    /// Only button 0 ever reads as down. A press made through Press shows as down during the next
    /// Frame only.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => button == 0 && down;

    public static void Press(Vector3 screenPoint)
    {
        mousePosition = screenPoint;
        pressed = true;
    }
}

public class Object
{
    public string name;

    /// <summary>
    /// Copies are shallow member copies, and children are not copied, unlike Unity. Reference
    /// fields stay shared with the original.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
        foreach (Component component in original.components.Where(c => c != original.transform))
        {
            copy.Add(component.Copy());
        }
        copy.transform.position = position;
        return copy;
    }

    public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public readonly Transform transform;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T AddComponent<T>() where T : Component, new() => Add(new T());
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// A missing receiver is silently skipped, whereas Unity's default logs an error.
    /// </summary>
    public void SendMessage(string methodName, object value)
    {
        foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
        {
            behaviour.GetType().GetMethod(methodName, Engine.Methods)?.Invoke(behaviour, new[] { value });
        }
    }

    /// <summary>
    /// Any tag string works and returns null when nothing matches, while Unity throws for an
    /// undefined tag. Results follow scene-list order.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.FindAll(o => o.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    internal Component Copy() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    Transform parent;
    Vector3 localPosition;
    internal readonly List<Transform> children = new List<Transform>();
    /// <summary>
    /// This is a plain field: it is not wrapped to 0–360, and it does not rotate children's
    /// positions as Unity does.
    /// </summary>
    public Vector3 eulerAngles;
    public void Rotate(Vector3 angles) => eulerAngles += angles;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public void SetParent(Transform newParent)
    {
        Vector3 world = position;
        parent?.children.Remove(this);
        parent = newParent;
        parent?.children.Add(this);
        position = world;
    }
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public enum RigidbodyType2D { Dynamic, Kinematic, Static }

public class Rigidbody2D : Component
{
    public RigidbodyType2D bodyType;
    public Vector2 velocity;
    public float drag;
}

public class Collider2D : Component { }
public class Sprite : Object { }
public class AudioClip : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Animator : Component
{
    readonly Dictionary<int, int> parameters = new Dictionary<int, int>();
    /// <summary>
    /// This uses .NET's string hash, which can change between runs, unlike Unity's fixed hash.
    /// </summary>
    public static int StringToHash(string name) => name.GetHashCode();
    public void SetBool(int id, bool value) => parameters[id] = value ? 1 : 0;
    public void SetInteger(int id, int value) => parameters[id] = value;
    public bool GetBool(int id) => GetInteger(id) != 0;
    public int GetInteger(int id) => parameters.GetValueOrDefault(id);
}

public class AudioSource : Component
{
    public AudioClip clip;
    public void Play() => PlayOneShot(clip);
    public void PlayOneShot(AudioClip sound) => Console.WriteLine(gameObject.name + " plays " + sound?.name);
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    /// <summary>
    /// The screen point is added to the camera's position with no projection.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 screenPoint) => transform.position + screenPoint;
}

// The engine's own part: the player loop, one frame a call, and the scene it runs.
public static class Engine
{
    internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> scene = new List<GameObject>(), destroyed = new List<GameObject>();
    static readonly List<(MonoBehaviour owner, IEnumerator steps, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static float physicsLag;

    public static void Frame()
    {
        Input.down = Input.pressed;
        Input.pressed = false;
        MonoBehaviour[] fresh = Behaviours(false);
        // Awake runs at the next Frame rather than when the component is added, as Unity does.
        Call(fresh, "Awake");
        started.UnionWith(fresh);
        Call(fresh, "Start");
        Time.deltaTime = 0.02f * Time.timeScale;
        Time.time += Time.deltaTime;
        for (physicsLag += Time.deltaTime; physicsLag > Time.fixedDeltaTime - 1e-5f; physicsLag -= Time.fixedDeltaTime)
        {
            Call(Behaviours(true), "FixedUpdate");
            foreach (Rigidbody2D body in scene.SelectMany(o => o.components.OfType<Rigidbody2D>()))
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity = body.velocity * (1 / (1 + body.drag * 0.02f));
                }
                if (body.bodyType != RigidbodyType2D.Static)
                {
                    body.transform.position += body.velocity * 0.02f;
                }
            }
        }
        Call(Behaviours(true), "Update");
        routines.RemoveAll(r => destroyed.Contains(r.owner.gameObject) || !scene.Contains(r.owner.gameObject));
        foreach (var routine in routines.Where(r => Time.time >= r.wake).ToArray())
        {
            routines.Remove(routine);
            Resume(routine.owner, routine.steps);
        }
        scene.RemoveAll(destroyed.Contains);
        destroyed.Clear();
        Input.down = false;
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator steps)
    {
        if (steps.MoveNext())
        {
            routines.Add((owner, steps, Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    static MonoBehaviour[] Behaviours(bool wasStarted)
    {
        return scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => started.Contains(b) == wasStarted).ToArray();
    }

    static void Call(MonoBehaviour[] behaviours, string method)
    {
        foreach (MonoBehaviour behaviour in behaviours)
        {
            behaviour.GetType().GetMethod(method, Methods, Type.EmptyTypes)?.Invoke(behaviour, null);
        }
    }
}
