// Stand-in of Unity's MonoBehaviour and player loop: life cycle (Awake, OnEnable, Start, Update,
// OnDisable), Invoke, coroutines, Destroy at the end of the frame. Written for this project; not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        readonly Dictionary<string, Action> messages = new Dictionary<string, Action>();

        /// <summary>Calls a parameterless method by name, as Unity's messages do; missing ones are skipped.</summary>
        internal void Call(string methodName)
        {
            if (!messages.TryGetValue(methodName, out Action action))
            {
                MethodInfo method = null;
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) action = null;
                else if (method.ReturnType == typeof(IEnumerator))
                {
                    var routine = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), this, method);
                    action = () => StartCoroutine(routine());
                }
                else action = (Action)Delegate.CreateDelegate(typeof(Action), this, method);
                messages[methodName] = action;
            }
            if (action == null) return;
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PendingInvoke { owner = this, method = methodName, time = Time.clock + time, rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.invokes.Add(new PendingInvoke { owner = this, method = methodName, time = Time.clock + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            PlayerLoop.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        /// <summary>Runs to the first yield at once; refused on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                // Logged as a plain message here; Unity reports this as an error.
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        internal void StopAllCoroutines()
        {
            foreach (Coroutine c in PlayerLoop.coroutines)
                if (c.owner == this) c.done = true;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; return; }
            // Any yielded value other than WaitForSeconds, a Coroutine or null among them, waits
            // one frame here; Unity waits for a yielded Coroutine to finish and gives its other
            // yield instructions their own timing.
            resumeAt = routine.Current is WaitForSeconds wait ? Time.clock + wait.seconds : Time.clock;
            resumeFrame = Time.frameCount + 1;
        }
    }

    class PendingInvoke
    {
        public MonoBehaviour owner;
        public string method;
        public double time;
        public float rate;
    }

    /// <summary>The loop that Unity runs; the host and the tests call Step once a frame.</summary>
    public static class PlayerLoop
    {
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.clock += deltaTime;
            Time.frameCount++;
            Input.BeginFrame();

            MonoBehaviour[] behaviours = World.behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
                if (b.live && !b.started) { b.started = true; b.Call("Start"); }
            // Only Start and Update run each frame, with no FixedUpdate or LateUpdate, unlike
            // Unity's loop.
            foreach (MonoBehaviour b in behaviours)
                if (b.live && b.started) b.Call("Update");

            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (i.time > Time.clock || !invokes.Contains(i)) continue;
                if (i.rate < 0) invokes.Remove(i); else i.time += i.rate;
                if (!i.owner.destroyed) i.owner.Call(i.method);
            }

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Time.frameCount >= c.resumeFrame && Time.clock >= c.resumeAt) c.Step();
            coroutines.RemoveAll(c => c.done);

            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in doomed) World.DestroyNow(o);
            SceneManagement.SceneManager.FinishLoad();
        }
    }

    /// <summary>The objects of the loaded scene, in the order they were created.</summary>
    static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static bool live = true;

        /// <summary>Brings every script under go in line with its active state: Awake once, then OnEnable / OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            var found = new List<MonoBehaviour>();
            Collect(go, found);
            foreach (MonoBehaviour b in found) Sync(b);
        }

        static void Collect(GameObject go, List<MonoBehaviour> found)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour b) found.Add(b);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, found);
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                b.Call("Awake");
                active = b.gameObject.activeInHierarchy;
            }
            if (!active) b.StopAllCoroutines();
            bool wanted = active && b.enabled;
            if (wanted == b.live) return;
            b.live = wanted;
            b.Call(wanted ? "OnEnable" : "OnDisable");
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            var found = new List<MonoBehaviour>();
            var gone = new List<Object>();
            if (o is GameObject go)
            {
                Collect(go, found);
                Gather(go, gone);
                Transform parent = go.transform.parentTransform;
                if (parent != null) parent.children.Remove(go.transform);
            }
            else
            {
                if (o is MonoBehaviour b) found.Add(b);
                gone.Add(o);
                if (o is Component c) c.gameObject.components.Remove(c);
            }
            // Destroyed scripts get OnDisable here but no OnDestroy, unlike Unity, which sends
            // OnDestroy to each destroyed script that had been awoken.
            foreach (MonoBehaviour b in found)
            {
                b.StopAllCoroutines();
                b.CancelInvoke();
                if (b.live) { b.live = false; b.Call("OnDisable"); }
            }
            foreach (Object dead in gone) dead.destroyed = true;
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void Gather(GameObject go, List<Object> gone)
        {
            gone.Add(go);
            gone.AddRange(go.components);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, gone);
        }
    }
}
