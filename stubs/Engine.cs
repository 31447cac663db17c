// Stand-in for the Unity engine: the host side (Engine: scene, prefabs, frame loop, destroys,
// messages by reflection) and Time, Screen, Input, KeyCode, Application, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    /// <summary>
    /// Only Escape is defined here, while Unity's KeyCode covers the whole keyboard, mouse and
    /// joystick; Escape has the same value, 27, in both.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static HashSet<KeyCode> s_setDown = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) { return s_setDown.Contains(key); }
    }

    public static class Application
    {
        static string s_strDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-standin-data")).FullName;
        /// <summary>
        /// Settable here, and setting it creates the folder, unlike Unity, where persistentDataPath
        /// is read-only; it starts as a folder under the system temp path.
        /// </summary>
        public static string persistentDataPath
        {
            get { return s_strDataPath; }
            set { s_strDataPath = value; Directory.CreateDirectory(value); }
        }
        // Addresses passed to OpenURL, in order (nothing is opened).
        public static List<string> openedURLs { get; } = new List<string>();
        public static void OpenURL(string url) { openedURLs.Add(url); }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    /// Host side of the engine stand-in, used by the start program and the tests.
    public static class Engine
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static List<GameObject> s_lstObjects = new List<GameObject>();      // scene objects, creation order
        static List<Component> s_lstComponents = new List<Component>();     // scene components, creation order
        static List<MonoBehaviour> s_lstAwake = new List<MonoBehaviour>();  // not yet awoken
        static List<(Object obj, float fDue)> s_lstDestroy = new List<(Object, float)>();
        static Stack<List<GameObject>> s_stkBuild = new Stack<List<GameObject>>();
        static HashSet<KeyCode> s_setNextKeys = new HashSet<KeyCode>();
        static int s_nPrefabDepth;
        static Dictionary<(Type, string, int), MethodInfo> s_dicMessage = new Dictionary<(Type, string, int), MethodInfo>();

        #region Host API
        // Destroys every object and clears prefabs, time, input and pending destroys: a fresh, empty scene.
        public static void Reset()
        {
            foreach (GameObject go in s_lstObjects.ToArray())
                if (go.transform.m_parent == null) DestroyNow(go);
            s_lstObjects.Clear(); s_lstComponents.Clear(); s_lstAwake.Clear(); s_lstDestroy.Clear();
            s_stkBuild.Clear(); s_setNextKeys.Clear(); Input.s_setDown.Clear();
            s_nPrefabDepth = 0;
            Time.time = Time.deltaTime = 0f;
            Resources.Clear();
            Application.openedURLs.Clear();
            Random.InitState(0);
        }

        // Runs builder in prefab mode: its objects are templates that never run. Instantiate of
        // anything on it runs the builder again and returns the object at the same place.
        public static T Prefab<T>(Func<GameObject> builder) where T : Component
        {
            s_nPrefabDepth++;
            try { return Build(builder, out _).GetComponent<T>(); }
            finally { s_nPrefabDepth--; }
        }

        // One frame: Awake, Start, Update, LateUpdate, audio and particles, then the destroys that are due.
        public static void Step(float fDeltaTime)
        {
            Time.deltaTime = fDeltaTime;
            Time.time += fDeltaTime;
            Input.s_setDown = s_setNextKeys;
            s_setNextKeys = new HashSet<KeyCode>();
            s_lstComponents.RemoveAll(c => c.m_bDestroyed);
            s_lstObjects.RemoveAll(go => go.m_bDestroyed);

            RunAwakes(null);
            for (int i = 0; i < s_lstComponents.Count; i++)
            {
                if (s_lstComponents[i] is MonoBehaviour mb && !mb.m_bStarted && Runs(mb))
                {
                    mb.m_bStarted = true;
                    Call(mb, "Start");
                    RunAwakes(null);
                }
            }
            foreach (string strMsg in new[] { "Update", "LateUpdate" })
            {
                int nCount = s_lstComponents.Count;
                for (int i = 0; i < nCount; i++)
                    if (s_lstComponents[i] is MonoBehaviour mb && mb.m_bStarted && Runs(mb)) Call(mb, strMsg);
            }
            foreach (Component c in s_lstComponents.ToArray())
            {
                if (c is AudioSource src && !src.m_bDestroyed && src.isActiveAndEnabled) src.Advance(fDeltaTime);
                if (c is ParticleSystem ps && !ps.m_bDestroyed && ps.gameObject.activeInHierarchy) ps.Advance(fDeltaTime);
            }

            for (int i = FindDueDestroy(); i >= 0; i = FindDueDestroy())
            {
                Object obj = s_lstDestroy[i].obj;
                s_lstDestroy.RemoveAt(i);
                DestroyNow(obj);
            }
            Input.s_setDown.Clear();
        }

        // Input.GetKeyDown(key) is true during the next Step only.
        public static void PressKey(KeyCode key) { s_setNextKeys.Add(key); }

        // Calls OnApplicationFocus(bFocus) and OnApplicationPause(!bFocus) on active behaviours.
        public static void SetFocus(bool bFocus)
        {
            foreach (Component c in s_lstComponents.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.m_bAwoken || !Runs(mb)) continue;
                Call(mb, "OnApplicationFocus", bFocus);
                Call(mb, "OnApplicationPause", !bFocus);
            }
        }

        // Every live root GameObject of the scene, in creation order.
        public static List<GameObject> rootObjects
        {
            get { return s_lstObjects.Where(go => !go.m_bDestroyed && go.transform.m_parent == null).ToList(); }
        }
        #endregion

        #region Objects
        internal static void OnCreate(GameObject go)
        {
            go.m_bPrefab = s_nPrefabDepth > 0;
            if (!go.m_bPrefab) s_lstObjects.Add(go);
            if (s_stkBuild.Count > 0) s_stkBuild.Peek().Add(go);
        }

        internal static void OnAddComponent(Component c)
        {
            if (c.gameObject.m_bPrefab || c is Transform) return;
            s_lstComponents.Add(c);
            // Awake is deferred to the next Step (or, for a copy, to the end of Clone), unlike
            // Unity, which calls Awake inside AddComponent when the GameObject is active.
            if (c is MonoBehaviour mb) s_lstAwake.Add(mb);
        }

        static bool Runs(MonoBehaviour mb) { return !mb.m_bDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        // Awakes the behaviours whose object is now active (only those on lstObjects when given).
        static void RunAwakes(List<GameObject> lstObjects)
        {
            for (int i = 0; i < s_lstAwake.Count; i++)
            {
                MonoBehaviour mb = s_lstAwake[i];
                if (!mb.m_bDestroyed && (!mb.gameObject.activeInHierarchy || (lstObjects != null && !lstObjects.Contains(mb.gameObject)))) continue;
                s_lstAwake.RemoveAt(i--);
                if (mb.m_bDestroyed) continue;
                mb.m_bAwoken = true;
                Call(mb, "Awake");
            }
        }

        internal static GameObject Find(string name)
        {
            foreach (GameObject go in s_lstObjects)
                if (!go.m_bDestroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        static GameObject Build(Func<GameObject> builder, out List<GameObject> lst)
        {
            lst = new List<GameObject>();
            s_stkBuild.Push(lst);
            GameObject root;
            try { root = builder(); }
            finally { s_stkBuild.Pop(); }
            foreach (GameObject go in lst) if (go.m_buildRoot == null) go.m_buildRoot = root;
            root.m_builder = builder;
            root.m_buildRoot = root;
            return root;
        }

        // Runs again the builder of the original's prefab (or instance) and returns the object or
        // component at the same place in the new, parentless hierarchy; the new root's name gets
        // "(Clone)". The copy is as built, not as the original is now.
        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            GameObject root = go?.m_buildRoot;
            // Only objects built through Engine.Prefab can be copied. Anything else throws
            // NotSupportedException, as does a piece moved out of its built hierarchy, while
            // Unity's Instantiate copies any object.
            if (root == null || root.m_builder == null)
                throw new NotSupportedException("Instantiate: " + original + " was not made by a builder given to Engine.Prefab");
            List<int> lstPath = new List<int>();
            for (Transform t = go.transform; t != root.transform; t = t.m_parent)
            {
                if (t.m_parent == null) throw new NotSupportedException("Instantiate: " + original + " was moved out of its prefab");
                lstPath.Insert(0, t.GetSiblingIndex());
            }
            GameObject newRoot = Build(root.m_builder, out List<GameObject> lstNew);
            newRoot.name += "(Clone)";
            if (!newRoot.m_bPrefab) RunAwakes(lstNew);
            Transform target = newRoot.transform;
            foreach (int n in lstPath) target = target.GetChild(n);
            if (original is GameObject) return target.gameObject;
            int nIndex = go.m_lstComp.Where(c => c.GetType() == original.GetType()).ToList().IndexOf((Component)original);
            return target.gameObject.m_lstComp.Where(c => c.GetType() == original.GetType()).ElementAt(nIndex);
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null || obj.m_bDestroyed) return;
            s_lstDestroy.Add((obj, Time.time + t));
        }

        static int FindDueDestroy() { return s_lstDestroy.FindIndex(d => d.fDue <= Time.time); }

        static void DestroyNow(Object obj)
        {
            if (obj.m_bDestroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> lstAll = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                foreach (GameObject each in lstAll)
                    foreach (Component c in each.m_lstComp.ToArray()) CallOnDestroy(c);
                if (go.transform.m_parent != null) go.transform.m_parent.m_lstChild.Remove(go.transform);
                go.transform.m_parent = null;
                foreach (GameObject each in lstAll)
                {
                    each.m_bDestroyed = true;
                    foreach (Component c in each.m_lstComp) c.m_bDestroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                // Destroying a Transform is silently ignored here, while Unity refuses it with a
                // logged error.
                if (comp is Transform) return;
                CallOnDestroy(comp);
                comp.gameObject.m_lstComp.Remove(comp);
                comp.m_bDestroyed = true;
            }
            else obj.m_bDestroyed = true;
        }

        static void CallOnDestroy(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_bAwoken && !mb.m_bDestroyed) Call(mb, "OnDestroy");
        }
        #endregion

        #region Messages
        static MethodInfo FindMethod(Type type, string name, int nParams)
        {
            if (s_dicMessage.TryGetValue((type, name, nParams), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(AnyInstance).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == nParams);
            return s_dicMessage[(type, name, nParams)] = m;
        }

        static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m != null) m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Calls methodName(value), or methodName() when it takes nothing, on every behaviour of go.
        internal static void Send(GameObject go, string methodName, object value, bool bHasValue)
        {
            bool bFound = false;
            foreach (Component c in go.m_lstComp.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = bHasValue ? FindMethod(c.GetType(), methodName, 1) : null;
                if (m != null && (value == null ? m.GetParameters()[0].ParameterType.IsValueType : !m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) m = null;
                object[] args = m != null ? new[] { value } : null;
                if (m == null) m = FindMethod(c.GetType(), methodName, 0);
                if (m == null) continue;
                bFound = true;
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            if (!bFound) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        #endregion
    }
}
