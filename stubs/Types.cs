// Stand-in for the Unity engine's value types and small services: vectors, rotations about z,
// colours, Mathf, Time, Random, PlayerPrefs (in memory), Input and Screen (the host sets them), the
// 2D colliders (no physics solver: the host says which of them touch) and Animator.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// Prints only x and y to two decimals, unlike Unity, whose Vector3.ToString also includes
        /// z.
        /// </summary>
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    // Every rotation in this game is about z, so a z-angle in degrees is all a rotation holds.
    public struct Quaternion
    {
        float angle;
        public static Quaternion identity { get { return new Quaternion(); } }
        public Vector3 eulerAngles { get { return new Vector3(0, 0, (angle % 360 + 360) % 360); } }

        /// <summary>
        /// Keeps only z; x and y are dropped, so eulerAngles always reports 0 for them, unlike
        /// Unity, which rotates about all three axes.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            Quaternion q;
            q.angle = z;
            return q;
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float d = ((to.angle - from.angle) % 360 + 540) % 360 - 180;
            return Euler(0, 0, from.angle + Math.Clamp(d, -maxDegreesDelta, maxDegreesDelta));
        }

        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        /// <summary>
        /// Ignores the button number: every button reads as held while mouseHeld is set, unlike
        /// Unity, which tracks each button on its own.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouseHeld; }
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    // One state of an animator controller, as the host's asset data gives it: when it has lasted
    // `length` seconds, the animator goes to `next` if the bool `parameter` is on, else to `nextOff`.
    public class AnimatorState
    {
        public string tag, parameter;
        public float length;
        public int next, nextOff;
    }

    public struct AnimatorStateInfo
    {
        internal string tag;
        public bool IsTag(string tag) { return this.tag == tag; }
    }

    public class Animator : Behaviour
    {
        public AnimatorState[] states;
        int current;
        float time;
        Dictionary<string, bool> bools;

        public void SetBool(string name, bool value)
        {
            if (bools == null) bools = new Dictionary<string, bool>();
            bools[name] = value;
        }

        /// <summary>
        /// The layer index is ignored and the single list of states is used, unlike Unity, which
        /// reports the state of the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            info.tag = states[current].tag;
            return info;
        }

        void Update()
        {
            AnimatorState s = states[current];
            time += Time.deltaTime;
            if (time >= s.length)
            {
                bool on = false;
                if (bools != null) bools.TryGetValue(s.parameter, out on);
                current = on ? s.next : s.nextOff;
                time = 0;
            }
        }
    }
}
