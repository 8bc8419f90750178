// Stands in for the Unity engine: scenes, the frame loop with coroutines and plain physics, and the
// small services that the game's scripts call (PlayerPrefs, Time, Random, Mathf, Vector3).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        // The host's part: a builder for each build index, and whether Quit was called.
        public static Dictionary<int, Action> levels = new Dictionary<int, Action>();
        public static bool quitting;
        internal static List<GameObject> doomed = new List<GameObject>();
        static List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static double time;

        public static void LoadLevel(int index)
        {
            foreach (var dropped in GameObject.scene)
                dropped.gone = true;
            GameObject.scene.Clear();
            routines.Clear();
            touching.Clear();
            doomed.Clear();
            levels[index]();
        }

        /// <summary>
        /// Only sets the flag that Game's loop reads, unlike Unity, where Quit closes the player.
        /// </summary>
        public static void Quit() => quitting = true;

        /// <summary>
        /// Prints the link where Unity would open it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("(opens " + url + ")");

        // One frame of Time.fixedDeltaTime game time, scaled by Time.timeScale.
        public static void RunFrame()
        {
            MonoBehaviour[] scripts;
            while ((scripts = Object.FindObjectsOfType<MonoBehaviour>()).Any(s => !s.started))
                foreach (var script in scripts.Where(s => !s.started && s.gameObject.activeInHierarchy))
                {
                    script.started = true;
                    script.Call("Start");
                }
            var step = Time.fixedDeltaTime * Time.timeScale;
            if (step > 0)
            {
                foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                    body.transform.position += body.velocity * step;
                foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>())
                    agent.Move(step);
                Each(scripts, "FixedUpdate");
                var colliders = Object.FindObjectsOfType<Collider>();
                foreach (var trigger in colliders.Where(c => c.isTrigger))
                    foreach (var other in colliders.Where(c => c.gameObject != trigger.gameObject))
                        if (Vector3.Distance(trigger.transform.position, other.transform.position) > trigger.radius + other.radius)
                            touching.Remove((trigger, other));
                        else if (touching.Add((trigger, other)))
                            Each(trigger.gameObject.components.OfType<MonoBehaviour>().ToArray(), "OnTriggerEnter", other);
            }
            // Update runs once per fixed step here; in Unity it runs once per rendered frame,
            // apart from the fixed steps.
            Each(scripts, "Update");
            time += step;
            foreach (var waiting in routines.Where(r => r.at <= time + 1e-6).ToArray())
                if (routines.Remove(waiting) && waiting.owner.gameObject.activeInHierarchy)
                    Resume(waiting.owner, waiting.routine);
            foreach (var dead in doomed.ToArray())
                Drop(dead);
            doomed.Clear();
        }

        static void Each(MonoBehaviour[] scripts, string method, params object[] args)
        {
            foreach (var script in scripts.Where(s => s.started && s.gameObject.activeInHierarchy))
                script.Call(method, args);
        }

        static void Drop(GameObject dead)
        {
            dead.gone = true;
            GameObject.scene.Remove(dead);
            foreach (var child in dead.transform.children)
                Drop(child.gameObject);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held only in memory for the process, unlike Unity, which keeps PlayerPrefs on disk
        /// between runs.
        /// </summary>
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();
    }

    public static class Random
    {
        static System.Random numbers = new System.Random();

        public static int Range(int min, int max) => numbers.Next(min, max);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Each fixed step its object moves by its velocity.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // A sphere; a trigger calls OnTriggerEnter on its object's scripts when another collider comes within reach.
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    // Moves straight toward its destination at its speed; there is no mesh.
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        Vector3? destination;

        public void SetDestination(Vector3 target) => destination = target;

        internal void Move(float step)
        {
            if (destination is Vector3 target)
            {
                var way = target - transform.position;
                transform.position = way.magnitude <= speed * step ? target : transform.position + way * (speed * step / way.magnitude);
            }
        }
    }
}
