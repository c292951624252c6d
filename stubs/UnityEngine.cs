// Stand-in for the Unity engine: only the members the game's scripts and its host call. No physics solver, no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent(Type type) : Attribute { public readonly Type type = type; }

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 zero => new(0, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y);
    /// <summary>
    /// Only an exact zero length gives zero here; Unity already returns zero below a tiny length.
    /// </summary>
    public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static Vector2 ClampMagnitude(Vector2 vector, float maxLength) => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
}

public struct Vector3(float x, float y, float z = 0)
{
    public float x = x, y = y, z = z;
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

public static class Mathf
{
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    public static float Abs(float f) => MathF.Abs(f);
}

public static class Time
{
    public static float time, deltaTime = 0.02f, fixedDeltaTime = 0.02f;
}

public static class Application
{
    public static int targetFrameRate;
}

public static class Input
{
    public static Vector3 mousePosition;
    public static int buttonDown = -1;
    public static bool GetMouseButtonDown(int button) => button == buttonDown;
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, string> prefs = new();
    public static bool HasKey(string key) => prefs.ContainsKey(key);
    public static string GetString(string key, string defaultValue = "") => prefs.GetValueOrDefault(key, defaultValue);
    public static void SetString(string key, string value) => prefs[key] = value;
    /// <summary>
    /// Does nothing: values live only in this process's dictionary, whereas Unity writes them to
    /// disk.
    /// </summary>
    public static void Save() { }
    public static void DeleteAll() => prefs.Clear();
}

public record WaitForSeconds(float seconds);

public record struct Ray(Vector3 origin, Vector3 direction);

public record struct RaycastHit2D(Collider2D collider);

public enum ForceMode2D { Impulse }

public class GameObject
{
    readonly List<Component> components = new();
    public string name;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        SceneManager.GetActiveScene().objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
    public bool TryGetComponent<T>(out T component) where T : class => (component = GetComponent<T>()) != null;
    /// <summary>
    /// Only records the flag; Unity also calls OnDisable or OnEnable and deactivates the children.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public void SendMessage(string methodName, object value = null)
    {
        // A missing method is skipped silently here, while Unity's SendMessage by default logs an
        // error when nothing receives it.
        foreach (var component in components)
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, value == null ? null : [value]);
    }
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Transform : Component
{
    readonly List<Transform> children = new();
    Transform parentTransform;
    public Vector3 position;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Transform parent
    {
        get => parentTransform;
        set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
    }
}

public class MonoBehaviour : Component
{
    static readonly List<(float time, IEnumerator routine)> waiting = new();

    public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
    public void StartCoroutine(IEnumerator routine) => Run(routine);
    /// <summary>
    /// Only WaitForSeconds yields are handled; Unity also accepts null and other yield
    /// instructions.
    /// </summary>
    static void Run(IEnumerator routine) { if (routine.MoveNext()) waiting.Add((Time.time + ((WaitForSeconds)routine.Current).seconds, routine)); }

    // called by the host once its clock has moved on
    public static void ResumeCoroutines()
    {
        foreach (var wait in waiting.FindAll(wait => wait.time <= Time.time)) { waiting.Remove(wait); Run(wait.routine); }
    }
}

public class Camera : Component
{
    /// <summary>
    /// The last Camera constructed becomes main; Unity picks an enabled camera tagged MainCamera.
    /// </summary>
    public Camera() => main = this;
    public static Camera main { get; private set; }
    public Vector3 ScreenToWorldPoint(Vector3 position) => position + transform.position;
    public Ray ScreenPointToRay(Vector3 position) => new(ScreenToWorldPoint(position), new Vector3(0, 0, 1));
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float angularVelocity, mass = 1;
    public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force * (1 / mass);
}

public class Collider2D : Component
{
    public Vector2 size;

    public Vector2 ClosestPoint(Vector2 position)
    {
        Vector2 center = transform.position;
        return new(Math.Clamp(position.x, center.x - size.x / 2, center.x + size.x / 2), Math.Clamp(position.y, center.y - size.y / 2, center.y + size.y / 2));
    }

    internal bool Contains(Vector2 point) => Vector2.Distance(ClosestPoint(point), point) == 0;
}

public class BoxCollider2D : Collider2D { }

public class EdgeCollider2D : Collider2D
{
    public float edgeRadius;
    public Vector2[] points = [];
    public void SetPoints(List<Vector2> points) => this.points = points.ToArray();
}

public static class Physics2D
{
    /// <summary>
    /// The direction is ignored and any collider containing the origin is hit, unlike Unity, which
    /// casts along the direction.
    /// </summary>
    public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
        SceneManager.GetActiveScene().objects.SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.Contains(origin)).Select(c => new RaycastHit2D(c)).ToArray();
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction).FirstOrDefault();
}

public class Material { }

public class Canvas : Component { }

public class Animation : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
}

public class LineRenderer : Component
{
    Vector3[] positions = [];
    public Material material;
    public float startWidth, endWidth;
    public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
    public Vector3 GetPosition(int index) => positions[index];
    public void SetPositions(Vector3[] positions) => positions.CopyTo(this.positions, 0);
}
