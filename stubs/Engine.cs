// Stand-in for the Unity engine: the host side, which is not Unity API. It keeps the scene's objects, sends
// Unity's messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) by reflection,
// runs coroutines, Invoke, DOTween and physics, and steps frames for the host program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public static class Engine {
        internal class Invocation {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> delayedDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), (MethodInfo method, bool takesArg)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();
        static float fixedTimeLeft;

        /// <summary> Every clip an AudioSource started, in order: what the player heard. </summary>
        public static readonly List<AudioClip> playedClips = new List<AudioClip>();
        /// <summary> Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on). </summary>
        public static readonly List<Exception> exceptions = new List<Exception>();


        /// <summary> Runs one frame of dt seconds: pending Starts, fixed steps with physics, Update, coroutines,
        /// invokes, tweens, LateUpdate, end-of-frame coroutines, then the objects destroyed during the frame. </summary>
        public static void Step(float dt = .02f) {
            Time.frameCount++;
            RunStarts();
            fixedTimeLeft += dt;
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f) {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.time += dt;
            Time.deltaTime = dt;
            Broadcast("Update");
            RunCoroutines(false);
            foreach (var i in invokes.Where(i => i.due <= Time.time + 1e-5f).ToList()) {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            DG.Tweening.Core.TweenManager.Update(dt);
            Broadcast("LateUpdate");
            RunCoroutines(true);
            foreach (var d in delayedDestroys.Where(d => d.time <= Time.time).ToList()) {
                delayedDestroys.Remove(d);
                destroyQueue.Add(d.obj);
            }
            FlushDestroyed();
        }

        /// <summary> Steps frames of dt seconds until the given time has passed. </summary>
        public static void Run(float seconds, float dt = .02f) {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        /// <summary> Unloads the scene: destroys every object, stops tweens, and sets time back to zero. </summary>
        public static void Reset() {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); delayedDestroys.Clear();
            DG.Tweening.Core.TweenManager.KillAll();
            playedClips.Clear(); exceptions.Clear();
            Time.time = 0; Time.frameCount = 0; fixedTimeLeft = 0;
            Random.InitState(1);
        }

        /// <summary> The behaviours of the active objects, parents before children (or the other way round). </summary>
        static List<MonoBehaviour> Live(bool newestFirst = false) {
            var active = new List<GameObject>();
            foreach (var g in objects) if (g.transform.parent == null && g.m_activeSelf) CollectActive(g, active);
            if (newestFirst) active.Reverse();
            var live = new List<MonoBehaviour>();
            foreach (var g in active) foreach (var c in g.components) if (c is MonoBehaviour mb) live.Add(mb);
            return live;
        }

        static void CollectActive(GameObject g, List<GameObject> active) {
            active.Add(g);
            foreach (var child in g.transform.children) if (child.gameObject.m_activeSelf) CollectActive(child.gameObject, active);
        }

        static void RunStarts() {
            bool any = true;
            while (any) {
                any = false;
                // Newest first: as in the scenes the game was made with, children start before their parents.
                foreach (var mb in Live(true).Where(m => m.awoken && !m.started && m.enabled)) {
                    if (mb.started || !mb.isActiveAndEnabled || mb.destroyed) continue;
                    mb.started = any = true;
                    if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        static void Broadcast(string message) {
            foreach (var mb in Live().Where(m => m.started)) {
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, message);
            }
        }

        static void RunCoroutines(bool endOfFrame) {
            foreach (var c in coroutines.ToList()) {
                if (c.done || !c.Ready(endOfFrame)) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true; else c.Resume();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static (MethodInfo method, bool takesArg) Find(Type type, string name) {
            if (methods.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = (found, found != null && found.GetParameters().Length == 1);
        }

        /// <summary> Calls a message method by name, public or private, as Unity does; exceptions are logged. </summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null) {
            var (m, takesArg) = Find(mb.GetType(), name);
            if (m == null) return null;
            try {
                return m.Invoke(mb, takesArg ? new[] { arg } : null);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Wake(MonoBehaviour mb) {
            if (!mb.awoken) {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool active) {
            foreach (var c in g.components.ToList()) {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active) {
                    if (g.activeInHierarchy) Wake(mb);
                } else {
                    if (mb.awoken && mb.m_enabled) Call(mb, "OnDisable");
                    foreach (var co in coroutines) if (co.owner == mb) co.done = true;
                }
            }
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.m_activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void DestroyLater(Object obj, float time) => delayedDestroys.Add((obj, time));

        static void FlushDestroyed() {
            while (destroyQueue.Count > 0) {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj) {
            if (!obj) return;
            if (obj is GameObject g) {
                if (g.activeInHierarchy) ActivationChanged(g, false);
                Unload(g);
                g.transform.parent?.children.Remove(g.transform);
            } else if (obj is Component c && !(c is Transform)) {
                if (c is MonoBehaviour mb) {
                    if (mb.awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    if (mb.awoken) Call(mb, "OnDestroy");
                    Forget(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            } else {
                obj.destroyed = true;
            }
        }

        static void Unload(GameObject g) {
            foreach (var child in g.transform.children.ToList()) Unload(child.gameObject);
            foreach (var c in g.components.ToList()) {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                if (c is MonoBehaviour m) Forget(m);
                c.destroyed = true;
            }
            g.destroyed = true;
            objects.Remove(g);
        }

        static void Forget(MonoBehaviour mb) {
            foreach (var co in coroutines) if (co.owner == mb) co.done = true;
            invokes.RemoveAll(i => i.owner == mb);
        }
    }
}
