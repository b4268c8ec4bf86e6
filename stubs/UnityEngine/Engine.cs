// Stand-in for the Unity engine (not the engine itself): the frame loop, scene loading, time, input,
// the screen, Resources and PlayerPrefs. Engine is what the host drives; the rest is what the game's
// scripts call.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine. A frame, 60 to a second: time moves on, new scripts Start,
    /// Update, coroutines, collider enter events, OnGUI, then Destroy and LoadLevel take effect.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// The scene's objects, children included, in creation order.
        /// </summary>
        public static List<GameObject> objects = new List<GameObject>();
        /// <summary>
        /// Builds the named scene; set by the host.
        /// </summary>
        public static Action<string> buildScene;
        public static string loadedLevel;
        internal static string levelToLoad;
        internal static List<Object> destroyQueue = new List<Object>();
        private static List<Routine> routines = new List<Routine>();
        private static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double resumeAt;
        }

        /// <summary>
        /// A prefab: an object kept out of the scene until it is instantiated.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>
        /// Removes every object, kept ones too, and starts time again: a new run of the game.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList())
            {
                Remove(root);
            }
            routines.Clear();
            overlaps.Clear();
            destroyQueue.Clear();
            levelToLoad = null;
            Time.now = 0;
            Time.timeScale = 1;
        }

        /// <summary>
        /// Removes all but DontDestroyOnLoad objects and has the host build the scene.
        /// </summary>
        public static void Load(string name)
        {
            levelToLoad = null;
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
            {
                Remove(root);
            }
            loadedLevel = name;
            buildScene(name);
            AwakeAll();
            FlushDestroyed();
        }

        public static void Frame()
        {
            Time.deltaTime = Time.timeScale / 60f;
            Time.now += Time.deltaTime;
            AwakeAll();
            for (MonoBehaviour script = NextToStart(); script != null; script = NextToStart())
            {
                script.started = true;
                Call(script, "Start");
            }
            SendToStarted("Update");
            foreach (Routine routine in routines.ToList())
            {
                if (routine.owner.destroyed)
                {
                    routines.Remove(routine);
                }
                else if (Time.now >= routine.resumeAt - 1e-6)
                {
                    Step(routine);
                }
            }
            Collide();
            GUI.Begin();
            SendToStarted("OnGUI");
            FlushDestroyed();
            Input.touch = null;
            Input.backKey = false;
            GUI.tapPoint = null;
            if (levelToLoad != null)
            {
                Load(levelToLoad);
            }
        }

        internal static void AwakeAll()
        {
            foreach (MonoBehaviour script in Scripts().Where(s => !s.awoken))
            {
                script.awoken = true;
                Call(script, "Awake");
            }
        }

        internal static object Call(MonoBehaviour script, string name, params object[] args)
        {
            MethodInfo method;
            if (!methods.TryGetValue((script.GetType(), name), out method))
            {
                method = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(script.GetType(), name)] = method;
            }
            return method == null ? null : method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, name = name, body = body };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            routines.RemoveAll(r => r.owner == owner && r.name == name);
        }

        private static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.resumeAt = Time.now + ((WaitForSeconds)routine.body.Current).seconds;
        }

        private static List<MonoBehaviour> Scripts()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static MonoBehaviour NextToStart()
        {
            return Scripts().FirstOrDefault(s => !s.started && !s.destroyed);
        }

        private static void SendToStarted(string name)
        {
            foreach (MonoBehaviour script in Scripts().Where(s => s.started && !s.destroyed))
            {
                Call(script, name);
            }
        }

        private static void SendTo(GameObject target, string name, object arg)
        {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
            {
                Call(script, name, arg);
            }
        }

        /// <summary>
        /// Box colliders that begin to overlap on x and y this frame: a trigger on either side sends
        /// OnTriggerEnter to both, else both get OnCollisionEnter.
        /// </summary>
        private static void Collide()
        {
            List<BoxCollider> colliders = objects.SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    if (Math.Abs(pa.x - pb.x) >= (a.size.x + b.size.x) / 2 || Math.Abs(pa.y - pb.y) >= (a.size.y + b.size.y) / 2)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (overlaps.Contains((a, b)))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendTo(a.gameObject, "OnTriggerEnter", b);
                        SendTo(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        SendTo(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        SendTo(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            }
            overlaps = now;
        }

        private static void FlushDestroyed()
        {
            foreach (Object obj in destroyQueue.ToList())
            {
                GameObject gameObject = obj as GameObject;
                if (gameObject != null)
                {
                    Remove(gameObject);
                }
                else
                {
                    obj.destroyed = true;
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
            }
            destroyQueue.Clear();
        }

        private static void Remove(GameObject gameObject)
        {
            gameObject.transform.SetParent(null);
            RemoveTree(gameObject);
        }

        private static void RemoveTree(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform)
            {
                RemoveTree(child.gameObject);
            }
        }

        /// <summary>
        /// Reads a prefab file: a component a line, its type name, then field=value words (a vector
        /// as x,y,z).
        /// </summary>
        internal static GameObject ReadPrefab(string name, string[] lines)
        {
            GameObject prefab = Prefab(name);
            foreach (string[] words in lines.Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(words[0])).First(t => t != null);
                Component component = prefab.AddComponent(type);
                foreach (string[] pair in words.Skip(1).Select(w => w.Split('=')))
                {
                    FieldInfo field = type.GetField(pair[0]);
                    float[] v = field.FieldType == typeof(Vector3) ? pair[1].Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
                    field.SetValue(component, v != null ? new Vector3(v[0], v[1], v[2]) : Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return prefab;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Scaled time: it stands still while timeScale is 0.
    /// </summary>
    public static class Time
    {
        internal static double now;
        public static float deltaTime;
        public static float timeScale = 1;

        public static float time
        {
            get { return (float)now; }
        }
    }

    /// <summary>
    /// One touch at most, in pixels from the bottom left, and the back key; the host sets them for
    /// a frame.
    /// </summary>
    public static class Input
    {
        public static Touch? touch;
        public static bool backKey;

        public static int touchCount
        {
            get { return touch.HasValue ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            return touch.Value;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return backKey;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// A 480 x 800 portrait phone.
    /// </summary>
    public static class Screen
    {
        public static int width = 480;
        public static int height = 800;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static int targetFrameRate;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.levelToLoad = name;
        }
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: a picture from a .png (its size read
    /// from the header; the picture itself stays blank) or a prefab from a .txt.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".png"))
            {
                byte[] png = File.ReadAllBytes(file + ".png");
                Texture2D texture = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
                texture.name = Path.GetFileName(path);
                return texture;
            }
            return File.Exists(file + ".txt") ? Engine.ReadPrefab(Path.GetFileName(path), File.ReadAllLines(file + ".txt")) : null;
        }
    }

    /// <summary>
    /// Values are kept between runs in a plain key=value file at path, written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string _path = "PlayerPrefs.txt";
        private static Dictionary<string, string> values;

        public static string path
        {
            get { return _path; }
            set { _path = value; values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(_path) ? File.ReadAllLines(_path).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            int value;
            int.TryParse(Values.GetValueOrDefault(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static float GetFloat(string key)
        {
            float value;
            float.TryParse(Values.GetValueOrDefault(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(_path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
