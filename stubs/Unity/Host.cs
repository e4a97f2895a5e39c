// The host's side of the Unity engine stand-in: the frame loop (Awake, Start, Update,
// coroutines, end-of-frame Destroy and scene loads), the scene registry, the keys and pictures a
// user gives, and what the game reports outward (URLs, popups, vibration, quit, ads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Stubs
{
    public static class Host
    {
        internal static bool loading;
        internal static List<UnityEngine.Object> pendingDestroy = new List<UnityEngine.Object>();
        static string pendingScene;
        static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builders of the scenes by name, as the host registers them.</summary>
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Everything the game reported outward, in order.</summary>
        public static List<string> Events = new List<string>();
        /// <summary>Exceptions thrown by the game's callbacks (logged, as Unity does).</summary>
        public static List<Exception> Errors = new List<Exception>();
        public static Action<string> Output = _ => { };
        /// <summary>The picture file the camera or gallery returns next (null: the pick fails).</summary>
        public static string NextPicture;
        public static string LastPopup;

        public static void Report(string message)
        {
            Events.Add(message);
            Output(message);
        }

        public static void Popup(string title, string message)
        {
            LastPopup = title + ": " + message;
            Report("popup " + LastPopup);
        }

        internal static string TakePicture()
        {
            var path = NextPicture;
            NextPicture = null;
            return path;
        }

        /// <summary>Drops every object and the engine's state, as a new start of the app does.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToList()) DestroyNow(go);
            pendingDestroy.Clear(); coroutines.Clear(); keysDown.Clear(); keysHeld.Clear();
            pendingScene = null; Events.Clear(); Errors.Clear(); LastPopup = null; NextPicture = null;
            Time.time = 0;
            RenderTexture.active = null;
        }

        public static void LoadScene(string name)
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null && !g.dontDestroy).ToList())
                DestroyNow(go);
            loading = true;
            try { Scenes[name](); }
            finally { loading = false; }
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null).ToList()) AwakeTree(go);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        public static void PressKey(KeyCode key) { keysDown.Add(key); keysHeld.Add(key); }
        public static void HoldKey(KeyCode key, bool held) { if (held) keysHeld.Add(key); else keysHeld.Remove(key); }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 0.001));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            var behaviours = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours)
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");

            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.waitingFor is WaitForSeconds && Time.time + 1e-4f < co.resumeAt) continue;
                // A yielded WWW blocks the whole frame here for up to ten seconds until its
                // download ends, and the coroutine then goes on in this same frame; in Unity the
                // download runs while frames continue and the coroutine resumes on a later frame.
                if (co.waitingFor is WWW www) www.Wait();
                Step(co);
            }

            // Game time moves by the fixed Time.deltaTime each frame (1/30 of a second), however
            // long the frame really took; Unity measures the real time between frames.
            Time.time += Time.deltaTime;
            foreach (var obj in pendingDestroy.ToList()) DestroyNow(obj);
            pendingDestroy.Clear();
            keysDown.Clear();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    var top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                    // Any other yielded value, a Coroutine included, resumes on the next frame;
                    // Unity waits for a yielded Coroutine to finish.
                    co.waitingFor = top.Current;
                    if (top.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception e) { Log(e); }
            coroutines.Remove(co);
        }

        internal static void Awake(Component c)
        {
            if (loading || !(c is MonoBehaviour b) || b.awoken || !c.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Awake(c);
            foreach (Transform child in go.transform) AwakeTree(child.gameObject);
        }

        static void Call(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                m = null;
                for (var t = b.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(b, null) is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        public static void Log(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        /// <summary>
        /// Destroying calls no OnDisable or OnDestroy on the behaviours, unlike Unity, and scene
        /// loads destroy through here too.
        /// </summary>
        static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            // A texture or other asset is only marked, so it compares equal to null from then on.
            if (!(obj is GameObject go)) { obj.destroyed = true; return; }
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (var comp in go.components) comp.destroyed = true;
            GameObject.all.Remove(go);
        }
    }
}
