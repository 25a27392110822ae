// Stand-in for the Unity engine, which can't be had here: only the members that the game, the
// example and the tests call, and the lifecycle that WaveManager rests on. No rendering, physics
// or scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661, CS9113

namespace UnityEngine;

/// <summary>Base of engine objects; a destroyed one equals null, as in Unity.</summary>
public class Object
{
    private bool destroyed;

    private static bool Alive(Object o) => (object)o != null && !o.destroyed;

    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));

    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Destruction takes effect at once here, calling OnDestroy and making the object equal null,
    /// unlike Unity, which delays it until after the current frame's Update loop.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject go)
        {
            GameObject.all.Remove(go);
            foreach (MonoBehaviour component in go.components)
            {
                component.Call("OnDestroy");
                component.destroyed = true;
            }
        }

        obj.destroyed = true;
    }

    /// <summary>
    /// The rotation argument is ignored in this stub, unlike Unity, which gives the clone that
    /// rotation.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = new GameObject { activeSelf = false };
        clone.transform.position = position;

        foreach (MonoBehaviour component in original.components)
        {
            Type type = component.GetType();
            MonoBehaviour copy = (MonoBehaviour)Activator.CreateInstance(type);

            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                {
                    field.SetValue(copy, field.GetValue(component));
                }
            }

            clone.Attach(copy);
        }

        clone.SetActive(original.activeSelf);
        return clone;
    }

    public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

    public GameObject()
    {
        all.Add(this);
    }

    public bool activeSelf { get; internal set; } = true;

    public Transform transform { get; } = new Transform();

    /// <summary>
    /// No OnEnable or OnDisable is called here, unlike Unity, and RunFrame never calls Start, which
    /// Unity calls before a component's first Update.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
        if (!value) return;

        foreach (MonoBehaviour component in components.ToArray())
        {
            component.Wake();
        }
    }

    public T AddComponent<T>() where T : MonoBehaviour, new() => (T)Attach(new T());

    public bool TryGetComponent<T>(out T component)
    {
        component = components.OfType<T>().FirstOrDefault();
        return component != null;
    }

    internal MonoBehaviour Attach(MonoBehaviour component)
    {
        component.gameObject = this;
        components.Add(component);
        if (activeSelf) component.Wake();
        return component;
    }
}

public class MonoBehaviour : Object
{
    private bool awake;

    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    /// <summary>Runs one frame of the engine's loop, with these keys going down.</summary>
    public static void RunFrame(params string[] keysDown)
    {
        Input.keysDown = keysDown;

        foreach (GameObject go in GameObject.all.ToArray())
        {
            foreach (MonoBehaviour component in go.components.ToArray())
            {
                if (go.activeSelf) component.Call("Update");
            }
        }
    }

    internal void Wake()
    {
        if (awake) return;
        awake = true;
        Call("Awake");
    }

    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class Transform : Object
{
    public Vector3 position;
}

public struct Vector3
{
    public float x, y, z;

    public override string ToString() => $"({x}, {y}, {z})";
}

public struct Quaternion
{
    public static Quaternion identity;
}

public static class Debug
{
    public static void LogWarning(object message, Object context) => Console.WriteLine(message);
}

public static class Random
{
    private static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Input
{
    internal static string[] keysDown = new string[0];

    public static bool GetKeyDown(string name) => keysDown.Contains(name);
}

public class SerializeField : Attribute
{
}

public class HeaderAttribute(string header) : Attribute
{
}

public class RangeAttribute(float min, float max) : Attribute
{
}
