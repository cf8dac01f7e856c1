// Stand-in for the Unity engine's host part (what Unity's player does around the scripts): it keeps the
// scene's objects, runs Awake/OnEnable when an object becomes active, Start before the first Update,
// then Update and LateUpdate each frame, fires OnTriggerEnter when colliders meet, clones hierarchies
// for Instantiate, destroys at the end of the frame or after a delay, keeps the registered Resources
// and loads scenes. Tests and the example drive it: they build what a scene or prefab would hold, call
// Step for each frame and press inputs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<(Object obj, float time)> timedDestroys = new List<(Object, float)>();
        static readonly List<Object> frameDestroys = new List<Object>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static string sceneToLoad;
        internal static bool running;

        /// <summary>Everything Debug.Log and the stand-ins printed since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on with the frame.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Starts an empty world: no objects, resources, prefs, input or time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) MarkDestroyed(go);
            objects = new List<GameObject>();
            resources.Clear(); timedDestroys.Clear(); frameDestroys.Clear(); touching.Clear();
            Log.Clear(); Exceptions.Clear();
            sceneToLoad = null;
            SceneManagement.SceneManager.active = "";
            PlayerPrefs.values.Clear();
            Time.timeScale = 1f; Time.deltaTime = 0f; Time.time = 0f; Time.frameCount = 0;
            // Random is seeded with 1 on each reset, so runs repeat the same numbers; Unity seeds
            // it differently on each launch.
            Random.InitState(1);
            Input.virtualInput = new VirtualInput();
            Application.targetFrameRate = -1; Screen.width = 1920; Screen.height = 1080;
            GooglePlayGames.PlayGamesPlatform.Instance = new GooglePlayGames.PlayGamesPlatform();
            Social.Active = null;
            BoolitAdsMediation.rewardedVideoReady = BoolitAdsMediation.interstitialReady = false;
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.virtualInput = new VirtualInput();
        }

        /// <summary>Registers a prefab or asset under its Resources path; assets never run scripts.</summary>
        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go) MakeAsset(go);
            resources[path] = asset;
        }

        internal static Object Load(string path) => resources.TryGetValue(path, out Object o) ? o : null;

        static void MakeAsset(GameObject go)
        {
            go.isAsset = true; go.pending = false;
            objects.Remove(go);
            foreach (Transform child in go.transform) MakeAsset(child.gameObject);
        }

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
        public static void Step(float dt = 0.02f)
        {
            running = true;
            try
            {
                Time.frameCount++;
                Time.deltaTime = dt * Time.timeScale;
                Time.time += Time.deltaTime;
                foreach (GameObject go in objects.Where(g => g.pending).ToList()) { go.pending = false; }
                foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) Activate(go);
                foreach (Behaviour b in Scripts().Where(b => !b.started).ToList())
                    if (Runs(b)) { b.started = true; Call(b, "Start"); }
                Triggers();
                foreach (Behaviour b in Scripts().Where(b => b.started).ToList()) if (Runs(b)) Call(b, "Update");
                foreach (Behaviour b in Scripts().Where(b => b.started).ToList()) if (Runs(b)) Call(b, "LateUpdate");
                for (int i = timedDestroys.Count - 1; i >= 0; i--)
                {
                    var d = timedDestroys[i];
                    d.time -= Time.deltaTime;
                    timedDestroys[i] = d;
                    if (d.time <= 0) { timedDestroys.RemoveAt(i); frameDestroys.Add(d.obj); }
                }
                foreach (Object o in frameDestroys.ToList()) DestroyNow(o);
                frameDestroys.Clear();
            }
            finally { running = false; }
            if (sceneToLoad != null) LoadNow();
        }

        /// <summary>Steps frames of dt until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();

        static IEnumerable<Behaviour> Scripts() =>
            objects.SelectMany(g => g.components).OfType<Behaviour>();

        static bool Runs(Behaviour b) => !b.destroyed && b.awoken && b.enabled && !b.gameObject.pending && b.gameObject.activeInHierarchy;

        internal static void Register(GameObject go)
        {
            // An object made outside Step stays pending, so its Awake, OnEnable and Start all wait
            // for the next Step, while in Unity Awake and OnEnable run as soon as a component is
            // added to an active object.
            go.pending = !running;
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && !c.gameObject.pending && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (go.isAsset || go.pending) return;
            if (go.activeInHierarchy) Activate(go);
            else foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
                    if (b.enableNotified) { b.enableNotified = false; Call(b, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject.isAsset || b.gameObject.pending || !b.gameObject.activeInHierarchy || !b.awoken) return;
            if (b.enabled && !b.enableNotified) { b.enableNotified = true; Call(b, "OnEnable"); }
            else if (!b.enabled && b.enableNotified) { b.enableNotified = false; Call(b, "OnDisable"); }
        }

        static void Activate(GameObject go)
        {
            if (go.destroyed || go.isAsset || go.pending || !go.activeInHierarchy) return;
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Wake(b);
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.enableNotified && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableNotified = true; Call(b, "OnEnable"); }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Log.Add("Exception: " + e.InnerException);
            }
            return true;
        }

        internal static void Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) received |= Call(b, name, value);
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void Triggers()
        {
            var colliders = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            // OnTriggerEnter goes to both objects for each newly overlapping pair of enabled
            // colliders on different objects, with no Rigidbody needed, unlike Unity, which needs
            // a Rigidbody on one side; this method sends no OnTriggerStay or OnTriggerExit.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (pair.Item1.destroyed || pair.Item2.destroyed) continue;
                foreach (MonoBehaviour b in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnTriggerEnter", pair.Item2);
                foreach (MonoBehaviour b in pair.Item2.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnTriggerEnter", pair.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static IEnumerable<Collider> Colliders() =>
            objects.Where(g => !g.pending && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) timedDestroys.Add((obj, t));
            else frameDestroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
        }

        internal static void LoadScene(string name)
        {
            sceneToLoad = name;
            // Outside a frame the scene changes at once, unlike Unity, where LoadScene completes
            // in the next frame; inside a frame the change waits until the end of Step.
            if (!running) LoadNow();
        }

        static void LoadNow()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            SceneManagement.SceneManager.active = sceneToLoad;
            sceneToLoad = null;
        }

        // Unity fills a script's serialized fields when it loads it: strings, lists and arrays are
        // never null, and plain serializable classes are created.
        internal static void SerializedDefaults(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                // A field whose type is a plain serializable class stays null here, while Unity
                // creates an instance for it.
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Unlike Unity, which keeps only public or SerializeField fields of serializable
            // types, this takes each instance field that is neither readonly nor NonSerialized, of
            // any type, and takes private ones too when the type is in this assembly. Clone copies
            // all of them to the copy and passes along the same instance for any reference type
            // that is not an Object, an array or a generic list.
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(Host).Assembly))
                        yield return f;
        }

        /// <summary>Instantiate: copies the whole hierarchy and points references inside it at the copy.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            bool wasRunning = running;
            running = true;
            GameObject copy;
            try { copy = CopyTree(source, null, map); }
            finally { running = wasRunning; }
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            copy.transform.localScale = source.transform.lossyScale;
            Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, keepOnLoad = false };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
            foreach (Component c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                if (c is Behaviour cb) ((Behaviour)n).enabled = cb.enabled;
                map[c] = n;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a && !a.GetType().GetElementType().IsValueType)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (value is Array va) return va.Clone();
            if (value is IList list && value.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) n.Add(Remap(item, map));
                return n;
            }
            return value;
        }
    }
}
