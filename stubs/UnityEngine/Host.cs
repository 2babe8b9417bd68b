// The host's part of the Unity engine stand-in: what the Unity editor and player do and the API does not show
// (the frame loop, the clock, input, scenes, layer names, serialized fields). Used by the example program and
// the tests; the game's scripts never call it. Plain, no engine code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        sealed class Scene
        {
            public int index;
            public string name;
            public System.Action build;
        }

        static readonly List<Scene> scenes = new List<Scene>();
        static string prefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-playerprefs.txt");
        internal static readonly List<System.Exception> exceptions = new List<System.Exception>();

        // Parts of the stand-in that keep state of their own may add a hook here; Reset() runs them.
        internal static readonly List<System.Action> resetHooks = new List<System.Action>();

        // Length of one frame in unscaled seconds (default 1/60).
        public static float FrameTime { get; set; } = 1f / 60f;

        // Whether EventSystem.IsPointerOverGameObject() answers true (there is no UI layout to test against).
        public static bool PointerOverUI { get; set; }

        // Debug.Log and friends print nothing while this is true.
        public static bool Quiet { get; set; }

        // An exception thrown by a script message or coroutine is logged and kept in Exceptions, and the frame goes
        // on (as in the engine); with RethrowExceptions it is thrown out of Step() instead.
        public static bool RethrowExceptions { get; set; }
        public static IList<System.Exception> Exceptions { get { return exceptions; } }

        // File the PlayerPrefs live in (default: a file in the system temp folder). Setting it reloads them.
        public static string PlayerPrefsPath
        {
            get { return prefsPath; }
            set { prefsPath = value; PlayerPrefs.Load(); }
        }

        public static bool InternetReachable
        {
            get { return Application.reachability != NetworkReachability.NotReachable; }
            set { Application.reachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        // Destroys every object (no messages sent), stops coroutines, clears input, pending loads and destroys,
        // the kept exceptions, and puts time, FrameTime, screen, reachability and PointerOverUI back to their
        // defaults; the parts' reset hooks run. Kept: registered scenes, layer names,
        // PlayerPrefs (path and values), Quiet and RethrowExceptions.
        public static void Reset()
        {
            Coroutine.StopEverything();
            // Like quitting: scripts get OnDisable and OnDestroy, so the game's own statics let go.
            foreach (var go in GameObject.all.ToArray())
            {
                try { if (go.transformRef.parentRef == null) Lifecycle.DestroyNow(go); }
                catch (System.Exception) { }
            }
            foreach (var go in GameObject.all.ToArray())
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            GameObject.all.Clear();
            Lifecycle.scripts.Clear();
            Lifecycle.ClearPending();
            Lifecycle.loading = 0;
            Application.pendingLoads.Clear();
            Application.level = 0;
            Application.levelName = "";
            Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Time.Reset();
            Input.Reset();
            Screen.screenWidth = 1280;
            Screen.screenHeight = 720;
            EventSystem.current = null;
            FrameTime = 1f / 60f;
            PointerOverUI = false;
            exceptions.Clear();
            foreach (var hook in resetHooks.ToArray()) hook();
        }

        // --- the frame loop ---

        // Runs that many frames. Each frame: Start for new scripts; the fixed steps due (FixedUpdate, physics,
        // WaitForFixedUpdate); Update; coroutines waiting a frame or seconds; OnAnimatorIK (scripts beside an
        // enabled Animator); LateUpdate; WaitForEndOfFrame;
        // destroys; level loads; then one-frame input (Down/Up, touch phases) is cleared.
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // Runs frames until that much unscaled time has gone by.
        public static void StepSeconds(float seconds)
        {
            Step(System.Math.Max(1, (int)System.Math.Ceiling(seconds / FrameTime - 1e-4)));
        }

        static void Frame()
        {
            Time.frames++;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.scaledTime += Time.frameDelta;

            Lifecycle.RunStarts();
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.scaledTime + 1e-6)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Lifecycle.Broadcast("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    Coroutine.RunFixedStep();
                }
                finally { Time.inFixedStep = false; }
                Lifecycle.RunStarts();
            }
            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            Coroutine.RunFrameWaits();
            Lifecycle.AnimatorIK();
            Lifecycle.Broadcast("LateUpdate");
            Coroutine.RunEndOfFrame();
            Lifecycle.FlushDestroys();
            RunLevelLoads();
            Input.EndFrame();
            AgeTouches();
        }

        // --- scenes ---

        // The builder makes the scene's objects (new GameObject, AddComponent, SetField...). It runs inside Build(),
        // so the scripts wake only once it is done, as when the engine loads a scene.
        public static void RegisterScene(int index, string name, System.Action build)
        {
            scenes.RemoveAll(s => s.index == index || s.name == name);
            scenes.Add(new Scene { index = index, name = name, build = build });
        }

        // Loads a registered scene now, as the player loads its first scene: objects not kept by DontDestroyOnLoad
        // are destroyed, the scene is built, loadedLevel is set. No OnLevelWasLoaded.
        public static void LoadLevel(int index) { Load(Lookup(index, null), false, false); }
        public static void LoadLevel(string name) { Load(Lookup(-1, name), false, false); }

        static Scene Lookup(int index, string name)
        {
            foreach (var s in scenes)
                if (name != null ? s.name == name : s.index == index) return s;
            return null;
        }

        static void RunLevelLoads()
        {
            if (Application.pendingLoads.Count == 0) return;
            var loads = Application.pendingLoads.ToArray();
            Application.pendingLoads.Clear();
            foreach (var load in loads)
            {
                var scene = load.Key is int ? Lookup((int)load.Key, null) : Lookup(-1, (string)load.Key);
                if (scene == null)
                {
                    Debug.LogError("Level '" + load.Key + "' couldn't be loaded because it has not been registered with the host.");
                    continue;
                }
                Load(scene, load.Value, true);
            }
        }

        // Non-additive: destroys what is not kept, sets loadedLevel. Additive keeps everything and loadedLevel.
        // OnLevelWasLoaded goes to every script on an active object once the new scene's scripts are awake.
        static void Load(Scene scene, bool additive, bool sendLoaded)
        {
            if (scene == null) throw new System.ArgumentException("No scene registered with that index or name.");
            if (!additive)
            {
                foreach (var go in GameObject.all.ToArray())
                    if (!go.destroyed && go.transformRef.parentRef == null && !go.keepOnLoad && !go.prefab)
                        Lifecycle.DestroyNow(go);
                Application.level = scene.index;
                Application.levelName = scene.name;
            }
            Build(scene.build);
            if (sendLoaded) Lifecycle.LevelWasLoaded(scene.index);
        }

        // Runs the action with scripts asleep: objects it makes get Awake and OnEnable only when it returns
        // (so fields set with SetField are in place first, as with a loaded scene).
        public static void Build(System.Action build)
        {
            Lifecycle.loading++;
            try { if (build != null) build(); }
            finally { Lifecycle.loading--; }
            if (Lifecycle.loading == 0) Lifecycle.Settle();
        }

        // A prefab: an asset-like object that is never active in the scene (no messages, not found by Find),
        // survives level loads, and whose Instantiate copies are active.
        public static GameObject Prefab(string name, params System.Type[] components)
        {
            var go = new GameObject(name, false);
            go.prefab = true;
            if (components != null)
                foreach (var t in components)
                    if (t == typeof(RectTransform)) go.SwapToRectTransform();
                    else go.AddComponent(t);
            return go;
        }

        // Turns an existing root object into a prefab (its scripts are disabled as when it is deactivated).
        public static GameObject MakePrefab(GameObject go)
        {
            if (go.transformRef.parentRef != null) go.transformRef.SetParent(null, true);
            bool wasActive = go.activeInHierarchy;
            go.prefab = true;
            if (wasActive) Lifecycle.Deactivated(go);
            return go;
        }

        // --- layers and fields ---

        public static void SetLayerName(int layer, string name) { LayerMask.layerNames[layer] = name; }

        // Sets a field by name (declared in the object's class or a base class, any access), as scene loading sets
        // serialized fields. Numbers are converted; an array or a list is accepted for an array or list field.
        public static void SetField(object target, string fieldName, object value)
        {
            var f = FindField(target.GetType(), fieldName);
            if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
            var p = FindProperty(target.GetType(), fieldName);
            if (p == null || !p.CanWrite)
                throw new System.ArgumentException("No field '" + fieldName + "' in " + target.GetType().FullName);
            p.SetValue(target, Convert(value, p.PropertyType));
        }

        // Reads a field (or property) by name, any access.
        public static object GetField(object target, string fieldName)
        {
            var f = FindField(target.GetType(), fieldName);
            if (f != null) return f.GetValue(target);
            var p = FindProperty(target.GetType(), fieldName);
            if (p == null || !p.CanRead)
                throw new System.ArgumentException("No field '" + fieldName + "' in " + target.GetType().FullName);
            return p.GetValue(target);
        }

        public static T GetField<T>(object target, string fieldName) { return (T)GetField(target, fieldName); }

        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static FieldInfo FindField(System.Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, AnyInstance);
                if (f != null) return f;
            }
            return null;
        }

        static PropertyInfo FindProperty(System.Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, AnyInstance);
                if (p != null) return p;
            }
            return null;
        }

        static object Convert(object value, System.Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return System.Enum.ToObject(type, value);
            if (type.IsPrimitive && value is System.IConvertible) return System.Convert.ChangeType(value, type);
            var items = value as IEnumerable;
            if (items != null && !(value is string))
            {
                if (type.IsArray)
                {
                    var list = new List<object>();
                    foreach (var item in items) list.Add(item);
                    var a = System.Array.CreateInstance(type.GetElementType(), list.Count);
                    for (int i = 0; i < list.Count; i++) a.SetValue(Convert(list[i], type.GetElementType()), i);
                    return a;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var l = (IList)System.Activator.CreateInstance(type);
                    foreach (var item in items) l.Add(Convert(item, type.GetGenericArguments()[0]));
                    return l;
                }
            }
            // A GameObject given for a component field: its component of that type (as the inspector would pick).
            var go = value as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            var comp = value as Component;
            if (comp != null && type == typeof(GameObject)) return comp.gameObject;
            if (comp != null && typeof(Component).IsAssignableFrom(type)) return comp.gameObject.GetComponent(type);
            return value;
        }

        // --- input ---

        public static void SetMousePosition(Vector3 position) { Input.mouse = position; }
        public static void SetMousePosition(float x, float y) { Input.mouse = new Vector3(x, y, 0f); }

        public static void PressMouse(int button = 0)
        {
            if (Input.buttonHeld[button]) return;
            Input.buttonHeld[button] = true;
            Input.buttonDown[button] = true;
        }

        public static void ReleaseMouse(int button = 0)
        {
            if (!Input.buttonHeld[button]) return;
            Input.buttonHeld[button] = false;
            Input.buttonUp[button] = true;
        }

        public static void PressKey(KeyCode key)
        {
            if (Input.held.Add(key)) Input.down.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (Input.held.Remove(key)) Input.up.Add(key);
        }

        // Presses the key for one frame and releases it in the next (two frames run).
        public static void TapKey(KeyCode key)
        {
            PressKey(key);
            Step();
            ReleaseKey(key);
            Step();
        }

        // The touches the next frame sees. After each frame a Began or Moved touch becomes Stationary (no delta)
        // and an Ended or Canceled one is removed, so a touch reported once is not reported again.
        public static void BeginTouch(int fingerId, Vector2 position) { PutTouch(fingerId, position, TouchPhase.Began, true); }
        public static void MoveTouch(int fingerId, Vector2 position) { PutTouch(fingerId, position, TouchPhase.Moved, false); }
        public static void EndTouch(int fingerId, Vector2 position) { PutTouch(fingerId, position, TouchPhase.Ended, false); }

        static void PutTouch(int fingerId, Vector2 position, TouchPhase phase, bool fresh)
        {
            var list = new List<Touch>(Input.touchList);
            int i = list.FindIndex(t => t.fingerId == fingerId);
            var touch = i >= 0 ? list[i] : new Touch { fingerId = fingerId, position = position, tapCount = 1 };
            touch.deltaPosition = i >= 0 && !fresh ? position - touch.position : Vector2.zero;
            touch.position = position;
            touch.phase = phase;
            touch.deltaTime = FrameTime;
            if (i >= 0) list[i] = touch; else list.Add(touch);
            Input.touchList = list.ToArray();
        }

        static void AgeTouches()
        {
            var list = new List<Touch>();
            foreach (var t in Input.touchList)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var kept = t;
                kept.phase = TouchPhase.Stationary;
                kept.deltaPosition = Vector2.zero;
                list.Add(kept);
            }
            Input.touchList = list.ToArray();
        }

        // Clicks the Button on the active object of that name (onClick runs if the button is enabled and
        // interactable). Throws when there is no such button; returns whether onClick ran.
        public static bool Click(string objectName)
        {
            bool found = false;
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || go.name != objectName || !go.activeInHierarchy) continue;
                var button = go.GetComponent<Button>();
                if (button == null) continue;
                found = true;
                if (button.Press()) return true;
            }
            if (!found) throw new System.InvalidOperationException("No active Button on an object named '" + objectName + "'.");
            return false;
        }
    }
}
