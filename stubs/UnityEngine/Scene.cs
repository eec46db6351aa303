// A plain stand-in for the Unity engine, not Unity's code: the scene, its objects and components, the messages,
// coroutines and the mouse, reduced to what the game's scripts call and what the host (Host) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static T FindObjectOfType<T>() where T : Object {
            return Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Copy(source, parent);
            copy.name = source.name + "(Clone)";
            // The copy is always made active in this stub, unlike Unity, where a clone keeps the
            // original's active state.
            copy.SetActive(true);
            copy.transform.position = position;
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }

        // Every component a new object with the original's field values and its own copies of their arrays.
        static GameObject Copy(GameObject source, Transform parent) {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            foreach(Component c in source.components.Skip(1)) {
                Component n = (Component)c.MemberwiseClone();
                for(Type t = n.GetType(); t != null; t = t.BaseType) {
                    foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if(f.GetValue(n) is Array a) f.SetValue(n, a.Clone());
                    }
                }
                n.Attach(copy);
            }
            foreach(Transform child in source.transform.children.ToList()) Copy(child.gameObject, copy.transform);
            return copy;
        }

        public static void Destroy(Object obj) {
            // Only a GameObject can be passed here; Unity also accepts a single component and
            // destroys just that.
            Host.doomed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.Attach(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// No OnEnable or OnDisable messages are sent in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal void Attach(GameObject owner) {
            gameObject = owner;
            owner.components.Add(this);
            // Awake and Start wait for the next Host.Frame in this stub; Unity runs Awake at once
            // when a component is added to, or instantiated on, an active object.
            if(this is MonoBehaviour b) b.awoken = b.started = false;
        }
    }

    // No rotation or scale: a position relative to the parent's.
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;

        public Transform parent {
            get { return parentTransform; }
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public Vector3 position {
            get { Vector3 p = parent == null ? new Vector3(0, 0, 0) : parent.position; return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z); }
            set { Vector3 p = parent == null ? new Vector3(0, 0, 0) : parent.position; localPosition = new Vector3(value.x - p.x, value.y - p.y, value.z - p.z); }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) {
            Host.Routine r = new Host.Routine { owner = this, body = routine };
            Host.routines.Add(r);
            Host.Step(r);
        }

        public void StopAllCoroutines() { Host.routines.RemoveAll(r => r.owner == this); }
    }

    // What the host drives: frames, the mouse, keys, Quit, the scene's objects, a fresh scene.
    public static class Host
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public double until; public int frame; }

        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static System.Random random = new System.Random();
        static double time;
        static int frame;
        static bool mouseDown, wasDown;
        static GameObject pressed;

        public static void Reset(int seed) {
            objects.Clear(); doomed.Clear(); routines.Clear(); keys.Clear();
            random = new System.Random(seed);
            time = frame = 0;
            quit = mouseDown = wasDown = false;
            pressed = null;
            Input.mousePosition = new Vector3(0, 0, 0);
        }

        public static void SetMouse(float x, float y, bool down) {
            Input.mousePosition = new Vector3(x, y, 0);
            mouseDown = down;
        }

        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static void Frame(float step) {
            frame++;
            time += step;
            Time.deltaTime = step;
            foreach(MonoBehaviour b in Behaviours().Where(b => !b.awoken)) { b.awoken = true; Send(b.gameObject, "Awake", b); }
            foreach(MonoBehaviour b in Behaviours().Where(b => !b.started)) { b.started = true; Send(b.gameObject, "Start", b); }
            if(mouseDown && !wasDown) {
                Vector3 p = Object.FindObjectOfType<Camera>().ScreenToWorldPoint(Input.mousePosition);
                pressed = objects.Where(o => o.activeInHierarchy && o.GetComponent<Collider2D>() != null && Vector2.Distance(o.transform.position, p) <= 0.5f)
                    .OrderBy(o => o.transform.position.z).FirstOrDefault();
                Send(pressed, "OnMouseDown");
            } else if(pressed) {
                Send(pressed, mouseDown ? "OnMouseDrag" : "OnMouseUp");
            }
            if(!mouseDown) pressed = null;
            wasDown = mouseDown;
            foreach(MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b.gameObject, "Update", b);
            foreach(Routine r in routines.ToList()) {
                // A coroutine whose object is inactive waits here and resumes once it is active
                // again; Unity stops such coroutines when the object is deactivated.
                if(routines.Contains(r) && r.owner.gameObject.activeInHierarchy && frame > r.frame && time >= r.until - 1e-6) Step(r);
            }
            foreach(GameObject g in doomed.ToList()) Remove(g);
            doomed.Clear();
            keys.Clear();
        }

        internal static void Step(Routine r) {
            try {
                if(!r.body.MoveNext()) {
                    routines.Remove(r);
                    return;
                }
            } catch(Exception e) {
                Console.Error.WriteLine(e);
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            // Any yielded value but WaitForSeconds, WaitForEndOfFrame included, resumes on the
            // next frame here; Unity resumes after WaitForEndOfFrame at the end of the same frame.
            r.until = time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
        }

        static List<MonoBehaviour> Behaviours() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        // A message by name, public or private, to one behaviour or to all of an object's.
        static void Send(GameObject target, string message, MonoBehaviour only = null) {
            if(!target) return;
            foreach(MonoBehaviour b in target.components.OfType<MonoBehaviour>().Where(b => only == null || b == only).ToList()) {
                try {
                    b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
                } catch(TargetInvocationException e) {
                    Console.Error.WriteLine(e.InnerException);
                }
            }
        }

        static void Remove(GameObject g) {
            foreach(Transform child in g.transform.children.ToList()) Remove(child.gameObject);
            objects.Remove(g);
            g.transform.parent = null;
            g.destroyed = true;
            foreach(Component c in g.components) c.destroyed = true;
            routines.RemoveAll(r => r.owner.gameObject == g);
        }
    }
}
