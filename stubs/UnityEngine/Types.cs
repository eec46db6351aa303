// A plain stand-in for the Unity engine, not Unity's code: the vectors, components, physics, input and UI members
// that the game's scripts call. Nothing is drawn: sprites are placeholders with a name, colours and animations do nothing.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) {
            float d = Distance(current, target);
            if(d <= maxDistanceDelta) return target;
            return new Vector2(current.x + (target.x - current.x) / d * maxDistanceDelta, current.y + (target.y - current.y) / d * maxDistanceDelta);
        }

        public static bool operator ==(Vector2 a, Vector2 b) { return Distance(a, b) < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        static float Distance(Vector3 a, Vector3 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z)); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            float d = Distance(current, target);
            if(d <= maxDistanceDelta) return target;
            float k = maxDistanceDelta / d;
            return new Vector3(current.x + (target.x - current.x) * k, current.y + (target.y - current.y) * k, current.z + (target.z - current.z) * k);
        }

        public static bool operator ==(Vector3 a, Vector3 b) { return Distance(a, b) < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        // The max is left out.
        public static int Range(int min, int max) { return Host.random.Next(min, max); }
        // Both ends can come.
        public static float Range(float min, float max) { return min + (max - min) * (float)(Host.random.Next() / (double)(int.MaxValue - 1)); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Only Escape is defined in this stub, unlike Unity's full list of keys.
    /// </summary>
    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return Host.keys.Contains(key); }
    }

    public static class Application
    {
        public static void Quit() { Host.quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    // Screen (0,0) is the centre of the view, one screen unit to a world unit.
    public class Camera : Component
    {
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return new Vector3(position.x + transform.position.x, position.y + transform.position.y, position.z);
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Animator : Component
    {
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public class Canvas : Component { }

    // A circle of radius 0.5 around its object's position.
    public class Collider2D : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // The nearest active collider in the mask whose circle the segment touches, one holding the origin too.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            float length = Vector2.Distance(direction, new Vector2(0, 0));
            Vector2 d = new Vector2(direction.x / length, direction.y / length);
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach(GameObject o in Host.objects) {
                Collider2D c = o.GetComponent<Collider2D>();
                if(c == null || !o.activeInHierarchy || (layerMask & (1 << o.layer)) == 0) continue;
                Vector2 p = o.transform.position;
                float t = Math.Clamp((p.x - origin.x) * d.x + (p.y - origin.y) * d.y, 0, distance);
                float away = Vector2.Distance(new Vector2(origin.x + d.x * t, origin.y + d.y * t), p);
                float from = Vector2.Distance(origin, p);
                if(away <= 0.5f && from < nearest) {
                    nearest = from;
                    hit.collider = c;
                }
            }
            return hit;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        public bool interactable = true;
        // Wired by the host, as the inspector's On Click list would be.
        public Action onClick;

        public void Click() {
            // A button whose onClick is null throws here, where Unity's empty On Click list does
            // nothing.
            if(interactable && gameObject.activeInHierarchy) onClick();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Empty in this stub; Unity's SceneManager loads and unloads scenes.
    /// </summary>
    public static class SceneManager { }
}
