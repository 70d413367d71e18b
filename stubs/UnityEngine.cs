// Stand-in for the Unity engine: its objects and their messages, with only the members that the
// game's scripts call, and Player, the host's part that Unity's player does (the scene, prefab
// assets and the frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static Object Instantiate(Object original)
        {
            Transform from = ((GameObject)original).transform;
            return Instantiate(original, from.position, from.rotation);
        }

        // copies a prefab (or object) into the scene, components with their field values
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component component in source.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.Wake();
            return copy;
        }

        public static void Destroy(Object obj)
        {
            GameObject gameObject = (GameObject)obj;
            if (!gameObject.inScene)
                return;
            gameObject.inScene = false;
            Player.scene.Remove(gameObject);
            foreach (Component component in gameObject.components)
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                    Player.Send(behaviour, "OnDestroy");
        }

        // there are no scene loads, so every object is kept
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        // active objects in the scene only; the array has the asked element type
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject gameObject in Player.scene)
                if (gameObject.activeSelf)
                    found.AddRange(gameObject.components.FindAll(type.IsInstanceOfType));
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();
        internal bool inScene;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            if (inScene)
                Player.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.Find(component => component is T) as T;
        }

        public void SetActiveRecursively(bool state)
        {
            activeSelf = state;
            Wake();
        }

        // Awake goes once to each behaviour, as soon as its object is active in the scene
        internal void Wake()
        {
            if (!inScene || !activeSelf)
                return;
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour behaviour && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Player.Send(behaviour, "Awake");
                }
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // runs the routine to its first yield now, and on from there in the frames that follow
        public void StartCoroutine(IEnumerator routine)
        {
            Player.Coroutine coroutine = new Player.Coroutine { owner = this, routine = routine };
            Player.coroutines.Add(coroutine);
            Player.Step(coroutine);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Player.Messages).Invoke(this, null));
        }

        public static void print(object message)
        {
            Debug.Log(message);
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

    // The host's part, which Unity's player does. The scene is global: the host begins an empty
    // one with NewScene and runs it a frame at a time with Frame.
    public static class Player
    {
        internal const BindingFlags Messages = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float resumeAt;
        }

        // destroys every object, those kept by DontDestroyOnLoad too, and sets the clock to zero
        public static void NewScene()
        {
            foreach (GameObject gameObject in scene.ToArray())
                Object.Destroy(gameObject);
            coroutines.Clear();
            Time.time = 0f;
        }

        // a prefab asset: kept out of the scene, it gets no messages and is not found, and
        // Instantiate copies it into the scene
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, false);
        }

        // one frame: Start before a behaviour's first update, FixedUpdate, Update, then the
        // coroutines that are due
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Coroutine[] due = coroutines.ToArray();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in scene)
                if (gameObject.activeSelf)
                    foreach (Component component in gameObject.components)
                        if (component is MonoBehaviour behaviour)
                            behaviours.Add(behaviour);
            foreach (MonoBehaviour behaviour in behaviours)
                if (Live(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour behaviour in behaviours)
                    if (Live(behaviour))
                        Send(behaviour, message);
            foreach (Coroutine coroutine in due)
                if (Time.time >= coroutine.resumeAt)
                    Step(coroutine);
        }

        // not destroyed or switched off since the frame began
        static bool Live(MonoBehaviour behaviour)
        {
            return behaviour.gameObject.inScene && behaviour.gameObject.activeSelf;
        }

        internal static void Step(Coroutine coroutine)
        {
            if (!coroutine.owner.gameObject.inScene || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeAt = wait == null ? 0f : Time.time + wait.seconds;
        }

        // messages are methods found by name, private ones too
        internal static void Send(MonoBehaviour target, string message)
        {
            MethodInfo method = target.GetType().GetMethod(message, Messages);
            if (method != null)
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
