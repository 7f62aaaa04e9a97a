// Stand-in for the Unity engine: Debug, Application, GUIUtility, JsonUtility, SerializeField,
// LayerMask, Font, WWW and a few enums and named-only types.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        /// <summary>
        /// Always answers LinuxPlayer in this stub, whatever the system it runs on; Unity reports
        /// the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // The folder StreamingAssets beside the running program, as in a player build.
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    /// <summary>
    /// In this stub systemCopyBuffer only holds a string in memory and starts empty; Unity's reads
    /// and writes the operating system clipboard.
    /// </summary>
    public class GUIUtility
    {
        // The clipboard of the running program.
        public static string systemCopyBuffer { get; set; } = "";
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // Only named in an alias.
    public struct UIVertex
    {
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        // The built-in layers; any other name is not defined and answers -1.
        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    public sealed class Font : Object
    {
        // The font families fontconfig lists (fc-list), or none when it is missing.
        public static string[] GetOSInstalledFontNames()
        {
            SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("fc-list", ": family")
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                };
                using (Process p = Process.Start(info))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    foreach (string line in output.Split('\n'))
                    {
                        foreach (string family in line.Split(','))
                        {
                            string n = family.Trim();
                            if (n.Length > 0) names.Add(n);
                        }
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
            return new List<string>(names).ToArray();
        }
    }

    // Reads local files only: "file://" URLs or plain paths. The load is done in the
    // constructor, so it is done by the next frame.
    public sealed class WWW : IDisposable
    {
        readonly byte[] m_Bytes;

        public WWW(string url)
        {
            string path = url;
            if (path.StartsWith("file://"))
            {
                path = path.Substring(7);
                while (path.StartsWith("//")) path = path.Substring(1);
            }
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
                m_Bytes = new byte[0];
            }
        }

        public string error { get; }
        /// <summary>
        /// Always true here, because the constructor has already read the file; in Unity isDone
        /// stays false until the download has finished.
        /// </summary>
        public bool isDone { get { return true; } }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(m_Bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }

    // Hands on to System.Text.Json over the fields Unity serialises: public or [SerializeField],
    // not static, readonly or [NonSerialized], of a serialisable type. Properties are left out.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, s_Options);
        }

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))
                        || !Serializable(f.FieldType)) continue;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }
    }
}
