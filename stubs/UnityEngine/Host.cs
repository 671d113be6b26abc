// Stand-in for Unity, not Unity's code: the player's side. The program registers its scenes in build order and runs
// frames; scenes load, messages go out and coroutines resume as in Unity's player loop. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<(string name, Func<GameObject[]> build)> scenes = new List<(string, Func<GameObject[]>)>();
        public static bool quit;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        internal static IEnumerable<GameObject> Objects() => roots.SelectMany(r => r.Tree()).Where(o => o != null);

        // All serialized fields are set by the build before any Awake runs.
        internal static void Load(int index)
        {
            roots.ForEach(Object.Destroy);
            roots = scenes[index].build().ToList();
            roots.ForEach(Awaken);
        }

        internal static void Awaken(GameObject go) => Each(go.Tree(), false, b =>
        {
            if (!b.awoken)
            {
                b.awoken = true;
                b.Send("Awake");
            }
        });

        public static void Frame()
        {
            foreach (AsyncOperation load in loads.ToList())
            {
                // Each frame adds a quarter, so the scene loads on the fourth frame after the
                // request, whereas in Unity progress follows the real loading.
                if ((load.progress += .25f) >= 1)
                {
                    loads.Remove(load);
                    Load(load.scene);
                }
            }
            Triggers();
            Each(Objects(), true, b =>
            {
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            });
            Each(Objects(), true, b => b.Send("Update"));
            Resume(wait => wait == null || wait is AsyncOperation op && op.progress >= 1);
            Each(Objects(), true, b => b.Send("LateUpdate"));
            Resume(wait => wait is WaitForEndOfFrame);
            Input.last = Input.button0;
        }

        static void Each(IEnumerable<GameObject> objects, bool enabledOnly, Action<MonoBehaviour> act)
        {
            foreach (MonoBehaviour b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (b != null && b.gameObject.activeInHierarchy && (b.enabled || !enabledOnly))
                {
                    act(b);
                }
            }
        }

        static void Resume(Func<object, bool> due)
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && due(coroutine.wait))
                {
                    coroutine.Step();
                }
            }
        }

        // 2D triggers: each object hears of the other collider when two circles begin or stop to overlap.
        static void Triggers()
        {
            List<CircleCollider2D> colliders = Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<CircleCollider2D>().ToList();
            foreach (CircleCollider2D a in colliders)
            {
                foreach (CircleCollider2D b in colliders)
                {
                    // Any two overlapping circle colliders trigger here, both ways round; Unity
                    // also needs a Rigidbody2D and a collider set as a trigger.
                    bool overlap = a.gameObject != b.gameObject && Vector2.Distance(a.Center, b.Center) <= a.radius + b.radius;
                    if (overlap != touching.Contains((a, b)))
                    {
                        if (overlap) touching.Add((a, b)); else touching.Remove((a, b));
                        Each(new[] { a.gameObject }, false, m => m.Send(overlap ? "OnTriggerEnter2D" : "OnTriggerExit2D", b));
                    }
                }
            }
        }
    }

    public class AsyncOperation
    {
        public float progress;
        internal int scene;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.Load(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = Host.scenes.FindIndex(s => s.name == sceneName) };
            Host.loads.Add(op);
            return op;
        }
    }
}
