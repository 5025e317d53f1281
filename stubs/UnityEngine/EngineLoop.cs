// Stand-in for the Unity player loop: the scene's objects, the lifecycle calls, coroutines, invokes and
// destroys, run one fixed frame at a time by the host and the tests; also the scene as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static List<MonsterLove.StateMachine.StateMachine> machines = new List<MonsterLove.StateMachine.StateMachine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool started;
        static int frameCount;

        /// <summary>Clears the scene and the engine's state, as a new run of the program has it.</summary>
        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); destroys.Clear(); machines.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            started = false;
            frameCount = 0;
            Time.time = 0;
            Time.timeScale = 1;
            // Unity seeds its Random differently on each run, but here each reset sets the same
            // fixed seed, so a run repeats exactly.
            Random.rng = new System.Random(1);
            Input.Reset();
        }

        /// <summary>Awake and OnEnable on each active component, then OnApplicationPause(false).</summary>
        public static void Start()
        {
            started = true;
            var active = Active();
            foreach (var b in active) Wake(b);
            foreach (var b in active) if (b.enabled) Call(b, "OnEnable");
            Pause(false);
        }

        public static void Pause(bool paused)
        {
            foreach (var b in Active()) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>One frame of Time.Step game time: input, Starts, Updates, state machines, coroutines, invokes, tweens, destroys.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            foreach (var b in Running()) if (!b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Running()) if (b.started) Call(b, "Update");
            foreach (var m in machines.ToList()) if (m.component.gameObject.activeInHierarchy && m.component.enabled) m.Update();
            foreach (var co in coroutines.ToList())
                if (!co.done && co.frame < frameCount && Time.time >= co.wakeAt - 1e-4f) Resume(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var b in Behaviours().Where(b => b.invokes.Count > 0).ToList())
                foreach (var inv in b.invokes.ToList())
                {
                    if (!b.invokes.Contains(inv) || Time.time < inv.at - 1e-4f) continue;
                    if (inv.repeat < 0) b.invokes.Remove(inv); else inv.at += inv.repeat;
                    Call(b, inv.method);
                }
            DG.Tweening.DOTween.Update();
            foreach (var d in destroys.Where(d => Time.time >= d.at - 1e-4f).ToList())
            {
                destroys.Remove(d);
                Remove(d.obj);
            }
        }

        public static GameObject Find(string path)
        {
            var parts = path.Split('/', 2);
            var root = objects.FirstOrDefault(o => o.transform.parent == null && o.name == parts[0]);
            return root == null || parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
        }

        /// <summary>The active objects under root (all roots when null), one a line, with what they show.</summary>
        public static string Picture(Transform root = null)
        {
            var text = new StringBuilder();
            void Draw(Transform t, int depth)
            {
                if (!t.gameObject.activeSelf) return;
                text.Append(new string(' ', depth * 2)).AppendLine(Describe(t));
                foreach (Transform c in t) Draw(c, depth + 1);
            }
            foreach (var r in root != null ? new[] { root } : objects.Where(o => o.transform.parent == null).Select(o => o.transform)) Draw(r, 0);
            return text.ToString();
        }

        static string Describe(Transform t)
        {
            var parts = new List<string> { t.name };
            foreach (var c in t.gameObject.components)
                switch (c)
                {
                    case UI.Text x: parts.Add("\"" + x.text + "\""); break;
                    case TMPro.TMP_Text x: parts.Add("\"" + x.text + "\""); break;
                    case UI.Image x:
                        if (x.sprite != null) parts.Add("sprite " + x.sprite.name);
                        if (x.fillAmount != 1) parts.Add("fill " + x.fillAmount.ToString("0.##"));
                        if (x.color.a != 1) parts.Add("alpha " + x.color.a.ToString("0.##"));
                        break;
                    case MeshFilter x: parts.Add("mesh " + (x.mesh == null ? "none" : x.mesh.name)); break;
                    case UI.Button x: if (!x.interactable) parts.Add("(disabled)"); break;
                    case CanvasGroup x: if (x.alpha != 1) parts.Add("alpha " + x.alpha.ToString("0.##")); break;
                }
            if (t.localScale.x != 1 || t.localScale.y != 1) parts.Add("scale " + (Vector2)t.localScale);
            if (t.position.x != 0 || t.position.y != 0 || t.position.z != 0) parts.Add("at " + t.position);
            return string.Join(" ", parts);
        }

        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject root = null)
        {
            var gos = root == null ? objects : root.transform.All().Select(t => t.gameObject);
            return gos.SelectMany(o => o.components).OfType<MonoBehaviour>();
        }

        /// <summary>The components under root (the whole scene when null) whose objects are active in the hierarchy.</summary>
        internal static List<MonoBehaviour> Active(GameObject root = null) => Behaviours(root).Where(b => b.gameObject.activeInHierarchy).ToList();

        static List<MonoBehaviour> Running() => Behaviours().Where(b => b.enabled && b.awoken && b.gameObject.activeInHierarchy).ToList();

        static void Wake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void Added(Component c)
        {
            if (started && c is MonoBehaviour b && c.gameObject.inScene && c.gameObject.activeInHierarchy) Enable(b);
        }

        static void Enable(MonoBehaviour b)
        {
            Wake(b);
            if (b.enabled) Call(b, "OnEnable");
        }

        internal static void Activity(GameObject go, List<MonoBehaviour> before)
        {
            if (!started || !go.inScene) return;
            var now = Active(go);
            foreach (var b in before.Except(now)) if (b.enabled) Call(b, "OnDisable");
            foreach (var b in now.Except(before)) Enable(b);
        }

        internal static void Resume(Coroutine co)
        {
            co.frame = frameCount;
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext())
            {
                co.done = true;
                return;
            }
            // Only a WaitForSeconds delays the next step. Any other yielded value, including a
            // nested Coroutine or IEnumerator, resumes on the next frame, whereas Unity waits for
            // a yielded coroutine to finish.
            co.wakeAt = Time.time + (co.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        static void Remove(Object obj)
        {
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var go = (GameObject)obj;
            go.transform.parent?.children.Remove(go.transform);
            foreach (var o in go.transform.All().Select(t => t.gameObject).ToList())
            {
                o.destroyed = true;
                o.components.ForEach(x => x.destroyed = true);
                objects.Remove(o);
            }
        }

        /// <summary>Calls a method by name as the engine does, private ones and those of base classes too.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name, args.Length), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(type, name, args.Length)] = m;
            }
            try
            {
                return m?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
