// Stands in for Unity's player loop: the scene's objects, a new scene, and one frame of Start,
// FixedUpdate with physics steps, Update, coroutines, LateUpdate and destroys. Not Unity's own code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>One frame is 1/50 s of unscaled time; so is one physics step of scaled time.</summary>
        public const float frameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static readonly HashSet<string> printed = new HashSet<string>();
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
        internal static double time;
        static float fixedTime;
        public static bool quit;

        /// <summary>Empties the scene and sets the scripts' static fields to their initial values, as play mode does.</summary>
        public static void NewScene(Assembly scripts)
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            printed.Clear();
            Physics2D.Reset();
            Input.Reset();
            Time.deltaTime = 0;
            Time.timeScale = 1;
            time = fixedTime = 0;
            quit = false;
            foreach (Type type in scripts.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<')))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                type.TypeInitializer?.Invoke(null, null);
            }
        }

        public static void Frame()
        {
            List<MonoBehaviour> starting;
            while ((starting = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in starting)
                {
                    behaviour.started = true;
                    // Start is called here with no Awake or OnEnable before it, whereas Unity
                    // calls Awake as soon as the object is created.
                    Call(behaviour, "Start");
                }
            }
            fixedTime += frameTime * Time.timeScale;
            while (fixedTime >= frameTime - 1e-5f)
            {
                fixedTime -= frameTime;
                Time.deltaTime = frameTime;
                CallAll("FixedUpdate");
                Physics2D.Step(frameTime);
            }
            Time.deltaTime = frameTime * Time.timeScale;
            time += Time.deltaTime;
            CallAll("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner.destroyed)
                    coroutines.Remove(coroutine);
                else if (coroutine.owner.owner.activeInHierarchy && coroutine.resumeAt <= time + 1e-6)
                    Run(() => { if (!coroutine.Step()) coroutines.Remove(coroutine); });
            }
            CallAll("LateUpdate");
            foreach (GameObject gameObject in destroyQueue.ToList())
                Remove(gameObject);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled);
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started).ToList())
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.owner.activeInHierarchy)
                    Call(behaviour, method);
            }
        }

        /// <summary>Calls the method on every enabled script of the object, as Unity sends a message.</summary>
        internal static void Send(GameObject gameObject, string method, object argument)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                Call(behaviour, method, argument);
        }

        static void Call(MonoBehaviour behaviour, string method, params object[] arguments)
        {
            var key = (behaviour.GetType(), method);
            if (!callbacks.TryGetValue(key, out MethodInfo info))
                callbacks[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
                Run(() => info.Invoke(behaviour, arguments));
        }

        /// <summary>An exception in a callback is printed once, as the console collapses repeats, and the frame goes on.</summary>
        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Exception error = exception is TargetInvocationException ? exception.InnerException : exception;
                string message = error.GetType().Name + ": " + error.Message + Environment.NewLine + error.StackTrace;
                if (printed.Add(message))
                    Console.Error.WriteLine(message);
            }
        }

        static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList())
                Remove(child.owner);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
                component.destroyed = true;
            objects.Remove(gameObject);
        }
    }
}
