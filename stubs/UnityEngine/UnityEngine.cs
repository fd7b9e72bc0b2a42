// Stand-in for the Unity engine, which does not run here. It holds only the members that the game's
// scripts call, so that they build and run in a plain .NET process: no scenes, rendering, physics or input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        protected static List<GameObject> madeObjects = new List<GameObject>();

        public static implicit operator bool(Object _object)
        {
            // Unity's operator also gives false for a destroyed object; this stub cannot destroy
            // objects, so only a null reference is false.
            return (object)_object != null;
        }

        // Every GameObject made so far that is of the type asked for, in an array of that type.
        public static Object[] FindObjectsOfType(Type _type)
        {
            // Unity returns active loaded objects of the type, components included; this stub
            // searches only GameObjects made so far, which are never removed, so a component type
            // such as mbvCore yields an empty array.
            List<GameObject> found = madeObjects.FindAll(_type.IsInstanceOfType);
            Array result = Array.CreateInstance(_type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        List<Component> components = new List<Component>();

        public GameObject(string _name)
        {
            name = _name;
            transform = AddComponent<Transform>();
            madeObjects.Add(this);
        }

        public void SetActive(bool _value)
        {
            activeSelf = _value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            component.transform = transform == null ? component as Transform : transform;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T) return (T)component;
            }
            return null;
        }

        // There is no hierarchy here: the object's own components.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T) found.Add((T)component);
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public class Material : Object
    {
        public Color color;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float _r, float _g, float _b, float _a)
        {
            r = _r; g = _g; b = _b; a = _a;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x; y = _y; z = _z;
        }

        public static float Distance(Vector3 _a, Vector3 _b)
        {
            return Mathf.Sqrt((_a.x - _b.x) * (_a.x - _b.x) + (_a.y - _b.y) * (_a.y - _b.y) + (_a.z - _b.z) * (_a.z - _b.z));
        }
    }

    public static class Mathf
    {
        public static int Abs(int _value) { return Math.Abs(_value); }
        public static float Abs(float _value) { return Math.Abs(_value); }
        public static float Floor(float _value) { return MathF.Floor(_value); }
        public static int FloorToInt(float _value) { return (int)MathF.Floor(_value); }
        public static float Sqrt(float _value) { return MathF.Sqrt(_value); }
        public static float Pow(float _value, float _power) { return MathF.Pow(_value, _power); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        // As in Unity, the integer form leaves out max.
        public static int Range(int _min, int _max)
        {
            return generator.Next(_min, _max);
        }
    }

    public static class Debug
    {
        public static void Log(object _message)
        {
            Console.WriteLine(_message);
        }
    }

    public static class Time
    {
        // Set by the host each frame.
        public static float deltaTime;
    }
}
