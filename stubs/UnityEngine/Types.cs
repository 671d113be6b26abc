// Stand-in for Unity, not Unity's code: values, input, camera, line, colliders, textures and the rest that the scripts call.
// It renders nothing: a screenshot is a blank PNG of the screen's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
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

        public static Vector3 zero => default;
    }

    public struct Quaternion { }

    public struct Rect
    {
        /// <summary>
        /// The arguments are dropped, unlike Unity's Rect, which stores them.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Log(message);
    }

    // The host sets the mouse (screen pixels, origin bottom-left) and whether button 0 is held before each frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool button0;
        internal static bool last;

        /// <summary>
        /// The button argument is ignored, so every button reads as button 0, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button0 && !last;

        public static bool GetMouseButtonUp(int button) => !button0 && last;
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    // An orthographic camera centred on the origin: orthographicSize world units from the centre to the top.
    public class Camera : Behaviour
    {
        const float orthographicSize = 5;
        public RenderTexture targetTexture;

        public static Camera main => Host.Objects().Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            return new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, 0);
        }
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public Vector2 offset;
        public float radius = .5f;

        internal Vector2 Center => new Vector2(transform.position.x + offset.x, transform.position.y + offset.y);
    }

    public class RenderTexture
    {
        public int width, height;

        public static RenderTexture active;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture { width = width, height = height };

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D
    {
        readonly int width, height;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        /// <summary>
        /// Values live only in this dictionary for the run, whereas Unity keeps PlayerPrefs between
        /// runs.
        /// </summary>
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class Space : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }
}
