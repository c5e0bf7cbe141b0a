// Stand-in for the Unity engine and its renderer, which can't be had here: only the members that the
// scripts, their helpers, the example and the tests call. There is no frame loop and no scene to draw:
// a coroutine runs to its end at once, and a camera's Render clears its viewport to its colour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BigGustave;

namespace UnityEngine
{
    /// <summary>
    /// 引擎对象：为空或已销毁时转换为false
    /// </summary>
    public class Object
    {
        private bool m_destroyed;

        public string name { get; set; }

        /// <summary>
        /// Marks the object dead at once, so it tests false straight away, whereas Unity defers the
        /// destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.m_destroyed = true;
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.m_destroyed;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> m_components = new List<Component>();

        public Transform transform { get; } = new Transform();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// 按添加的顺序调用每个组件上这个名字的方法（公有或私有）
        /// </summary>
        /// <param name="methodName">方法名</param>
        public void SendMessage(string methodName)
        {
            // A name that no component has is ignored silently here, whereas Unity's SendMessage
            // reports an error when nothing receives the message.
            foreach (Component component in m_components)
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                    method.Invoke(component, null);
            }
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent = parent;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// 没有帧循环：协程立即运行到结束，WaitForEndOfFrame直接通过
        /// </summary>
        /// <param name="routine">协程</param>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public Color backgroundColor;
        public RenderTexture targetTexture;

        /// <summary>
        /// Copies only the viewport rect and background colour, whereas Unity's CopyFrom copies all
        /// of the other camera's settings and also matches its transform and layer.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            rect = other.rect;
            backgroundColor = other.backgroundColor;
        }

        /// <summary>
        /// 没有场景可画：把目标上的视口清成背景色，其余的保持不变
        /// </summary>
        public void Render()
        {
            int width = targetTexture.width;
            int height = targetTexture.height;
            int right = Math.Min(width, (int)Math.Round((rect.x + rect.width) * width));
            int top = Math.Min(height, (int)Math.Round((rect.y + rect.height) * height));
            for (int y = (int)Math.Round(rect.y * height); y < top; ++y)
            {
                for (int x = (int)Math.Round(rect.x * width); x < right; ++x)
                {
                    targetTexture.pixels[y * width + x] = backgroundColor;
                }
            }
        }
    }

    /// <summary>
    /// 贴图：像素按行存放，第0行在底部
    /// </summary>
    public class Texture : Object
    {
        internal readonly Color[] pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        private RenderTexture(int width, int height) : base(width, height)
        {
        }

        /// <summary>
        /// Ignores depthBuffer and always makes a new texture, and ReleaseTemporary just destroys
        /// it, whereas Unity keeps a pool of temporary textures to reuse.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            Destroy(temp);
        }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat m_format;

        /// <summary>
        /// mipChain is ignored, so no mip levels are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height)
        {
            m_format = format;
        }

        /// <summary>
        /// RGB24不保存alpha：读回的alpha为1
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            Color color = pixels[y * width + x];
            if (m_format == TextureFormat.RGB24)
                color.a = 1;
            return color;
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// 把RenderTexture.active上的这个矩形复制到贴图的(destX, destY)处
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            for (int y = 0; y < (int)source.height; ++y)
            {
                for (int x = 0; x < (int)source.width; ++x)
                {
                    SetPixel(destX + x, destY + y, active.pixels[((int)source.y + y) * active.width + (int)source.x + x]);
                }
            }
        }

        /// <summary>
        /// Does nothing, since the pixels written by SetPixel are already what GetPixel and
        /// EncodeToPNG read, unlike Unity, where Apply uploads the changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// 编码成PNG，最上面的一行在前
        /// </summary>
        /// <returns>PNG文件的字节</returns>
        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(width, height, m_format != TextureFormat.RGB24);
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    Color color = GetPixel(x, height - 1 - y);
                    builder.SetPixel(new Pixel(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a), false), x, y);
                }
            }
            return builder.Save();
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(value * 255);
        }
    }

    public enum TextureFormat
    {
        RGB24,
        ARGB32,
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public static readonly Color white = new Color(1, 1, 1, 1);
        public static readonly Color black = new Color(0, 0, 0, 1);

        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// 屏幕大小，由扮演引擎的一方设置
    /// </summary>
    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public static class Application
    {
        private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "ScreenshotPlayer");

        /// <summary>
        /// 玩家可写的文件夹，读取时创建
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }
    }
}
