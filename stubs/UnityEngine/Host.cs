// Stand-in for the Unity engine's player loop and scene management (Scene, Host), with Application, Time and Debug.
// Host is the engine's part of the host program: it loads levels from registered builders, runs frames on a
// simulated clock and reads commands from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        private static List<GameObject> s_objects = new List<GameObject>();
        private static List<MonoBehaviour> s_pendingAwake = new List<MonoBehaviour>();
        private static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static List<KeyValuePair<MonoBehaviour, IEnumerator>> s_coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        // While a level builder runs, Awake waits until it has returned.
        internal static bool s_building;

        internal static IEnumerable<GameObject> Objects { get { return s_objects.Where(o => o.IsInScene).ToArray(); } }
        internal static IEnumerable<T> Components<T>() { return Objects.SelectMany(o => o.m_components).Where(c => !c.m_destroyed).OfType<T>().ToArray(); }

        internal static void Add(GameObject pObj) { s_objects.Add(pObj); }
        internal static void Remove(GameObject pObj) { s_objects.Remove(pObj); }

        internal static void OnComponentAdded(Component pComponent)
        {
            MonoBehaviour mb = pComponent as MonoBehaviour;
            if (mb == null) return;
            if (s_building) s_pendingAwake.Add(mb);
            else if (mb.gameObject.IsInScene) Awake(mb);
        }

        internal static void Awake(MonoBehaviour pBehaviour)
        {
            if (pBehaviour.m_awoken || pBehaviour.m_destroyed || !pBehaviour.gameObject.IsInScene) return;
            pBehaviour.m_awoken = true;
            Invoke(pBehaviour, "Awake");
            if (pBehaviour.enabled && !pBehaviour.m_destroyed) Invoke(pBehaviour, "OnEnable");
        }

        internal static void FlushAwake()
        {
            while (s_pendingAwake.Count > 0)
            {
                MonoBehaviour[] pending = s_pendingAwake.ToArray();
                s_pendingAwake.Clear();
                foreach (MonoBehaviour mb in pending) Awake(mb);
            }
        }

        // Looks a script method up on the whole class chain, private methods of base classes included.
        internal static MethodInfo FindMethod(Type pType, string pName, bool pHasArg)
        {
            string key = pType.FullName + ":" + pName + ":" + pHasArg;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = pType; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == pName && m.GetParameters().Length <= 1).ToArray();
                found = methods.FirstOrDefault(m => m.GetParameters().Length == (pHasArg ? 1 : 0)) ?? methods.FirstOrDefault();
            }
            s_methods[key] = found;
            return found;
        }

        // Calls a script method by name; an exception is reported and the run goes on, as in the engine.
        internal static bool Invoke(MonoBehaviour pBehaviour, string pName, object pArg = null, bool pHasArg = false)
        {
            MethodInfo method = FindMethod(pBehaviour.GetType(), pName, pHasArg);
            if (method == null) return false;
            try
            {
                method.Invoke(pBehaviour, method.GetParameters().Length == 0 ? null : new[] { pArg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void ScheduleDestroy(Object pObj, float pDelay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(pObj, Time.time + pDelay));
        }

        internal static void AddCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            s_coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(pOwner, pRoutine));
        }

        internal static MonoBehaviour[] Scripts(Func<MonoBehaviour, bool> pFilter)
        {
            return Components<MonoBehaviour>().Where(pFilter).ToArray();
        }

        internal static void EndOfFrame()
        {
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> co in s_coroutines.ToArray())
            {
                bool alive = !Object.IsNull(co.Key);
                if (alive)
                {
                    // Each coroutine steps once per frame whatever it yielded. WaitForSeconds and
                    // similar instructions therefore resume on the next frame here, where Unity
                    // waits for them.
                    try { alive = co.Value.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e); alive = false; }
                }
                if (!alive) s_coroutines.Remove(co);
            }
            foreach (KeyValuePair<Object, float> entry in s_destroyQueue.Where(e => e.Value <= Time.time).ToArray())
            {
                s_destroyQueue.Remove(entry);
                Object.DestroyImmediate(entry.Key);
            }
        }

        // Destroys every object not kept by DontDestroyOnLoad; prefab assets are not in the scene.
        internal static void Unload()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && !go.IsAsset && (object)go.transform.parent == null && !go.m_keepOnLoad) go.DestroyNow();
            }
            s_objects.RemoveAll(o => o.m_destroyed);
        }

        // Copies a GameObject with its children and components; references inside the copy point at the copies.
        internal static GameObject Clone(GameObject pOriginal, Vector3? pPosition, Quaternion? pRotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = cloneHierarchy(pOriginal, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) copyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.name = pOriginal.name + "(Clone)";
            if (pPosition.HasValue)
            {
                copy.transform.position = pPosition.Value;
                copy.transform.rotation = pRotation.Value;
            }
            foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>()) OnComponentAdded(mb);
            return copy;
        }

        private static GameObject cloneHierarchy(GameObject pSource, Transform pParent, Dictionary<Object, Object> pMap)
        {
            GameObject go = new GameObject(pSource.name);
            go.tag = pSource.tag;
            go.transform.SetParentRaw(pParent);
            go.transform.localPosition = pSource.transform.localPosition;
            go.transform.localRotation = pSource.transform.localRotation;
            go.transform.localScale = pSource.transform.localScale;
            pMap[pSource] = go;
            pMap[pSource.transform] = go.transform;
            foreach (Component c in pSource.m_components)
            {
                if (!(c is Transform) && !c.m_destroyed) pMap[c] = go.AddComponentNoAwake(c.GetType());
            }
            foreach (Transform child in pSource.transform.m_children) cloneHierarchy(child.gameObject, go.transform, pMap);
            return go;
        }

        // Scripts copy their public (serialized) fields; engine components copy their whole state.
        private static void copyFields(Component pSource, Component pTarget, Dictionary<Object, Object> pMap)
        {
            bool isScript = pSource is MonoBehaviour;
            for (Type t = pSource.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Script fields are copied by visibility alone: every public field and no
                    // private one, regardless of SerializeField or NonSerialized. Unity's
                    // Instantiate follows those attributes.
                    if (isScript && !field.IsPublic && t != typeof(Behaviour)) continue;
                    field.SetValue(pTarget, remap(field.GetValue(pSource), pMap));
                }
            }
        }

        private static object remap(object pValue, Dictionary<Object, Object> pMap)
        {
            Object obj = pValue as Object;
            Object mapped;
            if (obj != null && pMap.TryGetValue(obj, out mapped)) return mapped;
            Array array = pValue as Array;
            if (array == null || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) return pValue;
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i), pMap), i);
            return copy;
        }
    }

    public static class Host
    {
        private static Dictionary<int, Action> s_levels = new Dictionary<int, Action>();
        internal static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        internal static int s_pendingLevel = -1;
        internal static bool s_quit;
        private static bool s_firstLoad = true;
        private static Vector2? s_click;
        private static float s_fps = 30f;

        internal static float FrameTime { get { return 1f / s_fps; } }

        internal static void Print(string pLine) { Console.Out.WriteLine(pLine); }

        // Registers the builder of a level: it creates the level's objects, as a scene file would.
        public static void RegisterLevel(int pLevel, Action pBuilder) { s_levels[pLevel] = pBuilder; }
        internal static bool HasLevel(int pLevel) { return s_levels.ContainsKey(pLevel); }

        // Registers an asset under a Resources path; a GameObject becomes a prefab, outside the scene.
        public static void RegisterAsset(string pPath, Object pAsset)
        {
            s_assets[pPath] = pAsset;
            if (pAsset is GameObject) ((GameObject)pAsset).m_isAsset = true;
        }

        private static void loadLevel(int pLevel)
        {
            s_pendingLevel = -1;
            Scene.Unload();
            Application.s_loadedLevel = pLevel;
            Time.s_timeSinceLevelLoad = 0f;
            Print("level: " + pLevel);
            Scene.s_building = true;
            try { s_levels[pLevel](); }
            finally { Scene.s_building = false; }
            Scene.FlushAwake();
            if (!s_firstLoad)
            {
                foreach (MonoBehaviour mb in Scene.Scripts(m => m.m_awoken)) Scene.Invoke(mb, "OnLevelWasLoaded", pLevel, true);
            }
            s_firstLoad = false;
        }

        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Scene.Scripts(m => m.m_awoken && !m.m_started && m.enabled))
            {
                if (mb.m_destroyed) continue;
                mb.m_started = true;
                Scene.Invoke(mb, "Start");
            }
            while (Time.TakeFixedStep())
            {
                callRunning("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.s_inFixedStep = false;
            }
            // Frame calls no LateUpdate, while Unity calls it on every enabled script after
            // Update.
            callRunning("Update");
            GUI.BeginFrame(s_click);
            s_click = null;
            foreach (MonoBehaviour mb in Scene.Scripts(m => m.m_started && m.enabled))
            {
                if (mb.m_destroyed || !mb.enabled || Scene.FindMethod(mb.GetType(), "OnGUI", false) == null) continue;
                GUI.BeginScript(mb);
                Scene.Invoke(mb, "OnGUI");
                GUI.EndScript();
            }
            GUI.EndFrame();
            Scene.EndOfFrame();
            if (s_pendingLevel >= 0 && !s_quit) loadLevel(s_pendingLevel);
        }

        // Calls a method of every started, enabled script, skipping one an earlier call disabled or destroyed.
        private static void callRunning(string pMethod)
        {
            foreach (MonoBehaviour mb in Scene.Scripts(m => m.m_started && m.enabled)) if (!mb.m_destroyed && mb.enabled) Scene.Invoke(mb, pMethod);
        }

        private static void frames(int pCount)
        {
            for (int i = 0; i < pCount && !s_quit; i++) Frame();
        }

        // Loads the pending level (level 0 at start), then reads commands until the input ends, quit or Application.Quit.
        public static void Run(TextReader pInput)
        {
            if (s_pendingLevel >= 0) loadLevel(s_pendingLevel);
            string line;
            while (!s_quit && (line = pInput.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (Console.IsInputRedirected) Print("> " + line);
                try { execute(line); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    Print("bad command: " + line + " (" + e.Message + ")");
                }
            }
            PlayerPrefs.Flush();
        }

        private static float num(string pText) { return float.Parse(pText, CultureInfo.InvariantCulture); }

        private static void execute(string pLine)
        {
            string[] args = pLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string rest = pLine.Substring(args[0].Length).Trim();
            switch (args[0])
            {
                case "frames": frames((int)num(args[1])); break;
                case "wait": frames(Math.Max(1, (int)Math.Round(num(args[1]) * s_fps))); break;
                case "fps": s_fps = num(args[1]); break;
                case "screen": foreach (string l in GUI.Describe()) Print(l); break;
                case "click":
                    float x, y;
                    Vector2? point = args.Length == 3 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        && float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ? new Vector2(x, y) : GUI.FindControl(rest);
                    if (point == null) { Print("no control: " + rest); break; }
                    s_click = point;
                    Input.SetMouse(point.Value);
                    // The click's frame, then one to show what it did.
                    frames(2);
                    break;
                case "key": hold(new[] { parseKey(args[1]) }, 1); break;
                case "hold": hold(args[1].Split('+').Select(parseKey).ToArray(), (int)num(args[2])); break;
                case "touch":
                    Input.SetTouches(new List<Vector2> { new Vector2(num(args[1]), num(args[2])) });
                    frames(args.Length > 3 ? (int)num(args[3]) : 1);
                    Input.SetTouches(new List<Vector2>());
                    frames(1);
                    break;
                case "tilt": Input.s_acceleration = new Vector3(num(args[1]), num(args[2]), num(args[3])); break;
                case "send":
                    GameObject target = findObject(args[1]);
                    if (target == null) Print("no object: " + args[1]);
                    else if (args.Length > 3) target.SendMessage(args[2], string.Join(" ", args.Skip(3)));
                    else target.SendMessage(args[2]);
                    break;
                case "objects":
                    foreach (GameObject go in Scene.Objects.Where(o => (object)o.transform.parent == null)) printObject(go, "");
                    break;
                case "inspect": inspect(rest); break;
                case "select":
                    GameObject selected = findObject(rest);
                    if (selected == null) { Print("no object: " + rest); break; }
                    foreach (MonoBehaviour mb in selected.m_components.OfType<MonoBehaviour>().ToArray()) Scene.Invoke(mb, "OnDrawGizmosSelected");
                    break;
                case "quit": s_quit = true; break;
                default: Print("unknown command: " + args[0]); break;
            }
        }

        private static void hold(KeyCode[] pKeys, int pFrames)
        {
            foreach (KeyCode k in pKeys) Input.s_held.Add(k);
            frames(pFrames);
            foreach (KeyCode k in pKeys) Input.s_held.Remove(k);
            frames(1);
        }

        private static KeyCode parseKey(string pName)
        {
            KeyCode key;
            if (!Enum.TryParse(pName, true, out key)) throw new ArgumentException("unknown key " + pName);
            return key;
        }

        private static GameObject findObject(string pName) { return Scene.Objects.FirstOrDefault(o => o.name == pName); }

        private static void printObject(GameObject pObj, string pIndent)
        {
            Vector3 p = pObj.transform.position;
            Print(pIndent + pObj.name + " tag=" + pObj.tag + " pos=" + p + " [" + string.Join(", ", pObj.m_components.Select(c => c.GetType().Name)) + "]");
            foreach (Transform child in pObj.transform.m_children.ToArray()) printObject(child.gameObject, pIndent + "  ");
        }

        private static void inspect(string pName)
        {
            GameObject go = findObject(pName);
            if (go == null) { Print("no object: " + pName); return; }
            Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
            foreach (Component c in go.m_components.ToArray())
            {
                Print(c.GetType().Name + ":");
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
                foreach (MemberInfo m in c.GetType().GetFields(flags).Cast<MemberInfo>().Concat(c.GetType().GetProperties(flags).Where(pi => pi.GetIndexParameters().Length == 0)))
                {
                    if (engineBases.Contains(m.DeclaringType)) continue;
                    object value;
                    try { value = m is FieldInfo ? ((FieldInfo)m).GetValue(c) : ((PropertyInfo)m).GetValue(c); }
                    catch (Exception e) { value = e.InnerException != null ? e.InnerException.GetType().Name : e.GetType().Name; }
                    Print("  " + m.Name + " = " + describe(value));
                }
            }
        }

        private static string describe(object pValue)
        {
            if (pValue is Object) return Object.IsNull((Object)pValue) ? "null" : ((Object)pValue).name;
            if (pValue is IEnumerable && !(pValue is string)) return "[" + string.Join(", ", ((IEnumerable)pValue).Cast<object>().Select(describe)) + "]";
            return pValue == null ? "null" : Convert.ToString(pValue, CultureInfo.InvariantCulture);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        private static void log(string pPrefix, object pMessage, LogType pType)
        {
            string text = pMessage == null ? "Null" : pMessage.ToString();
            Host.Print(pPrefix + text);
            // The callback always gets an empty stack trace, where Unity supplies one.
            if (Application.s_logCallback != null) Application.s_logCallback(text, string.Empty, pType);
        }
        public static void Log(object pMessage) { log("log: ", pMessage, LogType.Log); }
        public static void LogWarning(object pMessage) { log("warning: ", pMessage, LogType.Warning); }
        public static void LogError(object pMessage) { log("error: ", pMessage, LogType.Error); }
        public static void LogException(Exception pException)
        {
            // Only the first line of the exception's stack trace is printed, not the whole trace
            // that Unity logs.
            string where = pException.StackTrace == null ? string.Empty : " " + pException.StackTrace.Split('\n')[0].Trim();
            log("exception: ", pException.GetType().Name + ": " + pException.Message + where, LogType.Exception);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback s_logCallback;
        internal static int s_loadedLevel;

        public static int loadedLevel { get { return s_loadedLevel; } }
        // The level loads at the end of the frame.
        public static void LoadLevel(int pIndex)
        {
            if (!Host.HasLevel(pIndex)) Debug.LogError("Level " + pIndex + " couldn't be loaded because it has not been added to the build settings.");
            else Host.s_pendingLevel = pIndex;
        }
        public static bool CanStreamedLevelBeLoaded(int pLevel) { return Host.HasLevel(pLevel); }
        public static float GetStreamProgressForLevel(int pLevel) { return Host.HasLevel(pLevel) ? 1f : 0f; }
        /// <summary>
        /// The address is printed instead of being opened.
        /// </summary>
        public static void OpenURL(string pUrl) { Host.Print("open: " + pUrl); }
        public static void Quit()
        {
            // Nothing closes here. The flag skips the frames still due from the current command
            // and ends Run's command loop.
            Host.Print("quit");
            Host.s_quit = true;
        }
        public static void RegisterLogCallback(LogCallback pHandler) { s_logCallback = pHandler; }
    }

    // A simulated clock: real time advances a fixed frame time each frame.
    public static class Time
    {
        internal static float s_realtime, s_deltaTime, s_time, s_timeSinceLevelLoad, s_fixedAccumulator;
        internal static bool s_inFixedStep;
        private static int s_frameCount;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;

        /// <summary>
        /// This is simulated too: it rises by the host's frame time each frame whatever timeScale
        /// is, where Unity reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_realtime; } }
        public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
        public static float time { get { return s_time; } }
        public static float timeSinceLevelLoad { get { return s_timeSinceLevelLoad; } }
        public static int frameCount { get { return s_frameCount; } }

        /// <summary>
        /// The clocks advance by one frame at the host's fps, not by measured time. At the default
        /// 30 fps and timeScale 1, deltaTime is about 0.0333. With the 0.02 fixed step, that gives
        /// one, two, then two fixed steps on successive frames, with remainders of 0.0133, 0.0067
        /// and 0.
        /// </summary>
        internal static void BeginFrame()
        {
            s_frameCount++;
            s_realtime += Host.FrameTime;
            s_deltaTime = Math.Min(Host.FrameTime * timeScale, maximumDeltaTime);
            s_time += s_deltaTime;
            s_timeSinceLevelLoad += s_deltaTime;
            s_fixedAccumulator += s_deltaTime;
        }

        // True while a fixed step of game time is due this frame.
        internal static bool TakeFixedStep()
        {
            if (s_fixedAccumulator < fixedDeltaTime) return false;
            s_fixedAccumulator -= fixedDeltaTime;
            s_inFixedStep = true;
            return true;
        }
    }
}
