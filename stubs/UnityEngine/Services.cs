// Stand-in for the Unity engine (UnityEngine): Application, Screen (640x960), Time, Input, Touch, Debug (into Engine.Log),
// PlayerPrefs (in memory), WWW/WWWForm (recorded; no server, every request fails at once), JsonUtility, Resources,
// TextAsset, AsyncOperation, the attributes the scripts carry, and UnityEngine.SceneManagement (only named by a using).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.LoadLevel(index);
		}

		public static void LoadLevel(int index)
		{
			Engine.LoadLevel(index);
		}

		public static void OpenURL(string url)
		{
			// In this stub the URL is only recorded, while Unity opens it in a browser.
			Engine.OpenedUrls.Add(url);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 960 in this stub; Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float time { get { return (float)Engine.time; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
	}

	/// <summary>
	/// Unity also defines Stationary (2) and Canceled (4), which this stub leaves out.
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3
	}

	public struct Touch
	{
		internal Touch(Vector2 position, TouchPhase phase)
		{
			this.position = position;
			this.phase = phase;
		}

		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		internal static bool mouseDown;
		internal static Vector3 mouse;
		internal static int touches;
		internal static Touch touch;

		internal static void ClearFrame()
		{
			mouseDown = false;
			touches = 0;
		}

		public static Vector3 acceleration { get { return Engine.Acceleration; } }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touches; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touches) throw new ArgumentException("Index out of bounds.");
			// In this stub any valid index gives the one stored touch, while Unity returns a
			// separate touch for each index.
			return touch;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Write("Log", message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Engine.Write("Warning", message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Engine.Write("Error", message == null ? "Null" : message.ToString());
		}

		public static void LogException(Exception exception)
		{
			// This stub writes only the type name and message, with none of the stack trace that
			// Unity logs.
			Engine.Write("Exception", exception.GetType().Name + ": " + exception.Message);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// In this stub values live only in memory and are lost when the process ends, while Unity
		/// saves them to disk.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }

		// stand-in: also used by Engine.Reset
		public static void DeleteAll() { values.Clear(); }
	}

	public class WWWForm
	{
		// stand-in: the fields as sent
		public Dictionary<string, string> fields { get; } = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			fields[fieldName] = value;
		}

		public void AddField(string fieldName, int i)
		{
			fields[fieldName] = i.ToString();
		}
	}

	// no game server here: every request is recorded and finishes at once with an error
	public class WWW : IDisposable
	{
		// stand-in: every request made
		public static List<WWW> Requests { get; } = new List<WWW>();

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			this.form = form;
			Requests.Add(this);
		}

		public string url { get; }
		public WWWForm form { get; }
		/// <summary>
		/// This stub sends no request: every WWW is done at once, with an error and empty text,
		/// while Unity fetches the URL.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get { return "no game server here"; } }
		public string text { get { return ""; } }

		public static string EscapeURL(string s)
		{
			return System.Web.HttpUtility.UrlEncode(s);
		}

		public void Dispose()
		{
		}
	}

	public static class JsonUtility
	{
		// fills public and [SerializeField] fields (inherited too) of target from json, as Unity's serializer sees them
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				Fill(objectToOverwrite, doc.RootElement);
		}

		static void Fill(object target, JsonElement json)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			for (Type t = target.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (json.TryGetProperty(f.Name, out JsonElement v))
						f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
				}
			}
		}

		static object Read(JsonElement v, Type type, object current)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.String:
					return type == typeof(string) ? v.GetString() : current;
				case JsonValueKind.Number:
					if (type.IsEnum) return Enum.ToObject(type, v.GetInt64());
					if (type == typeof(int)) return (int)v.GetDouble();
					if (type == typeof(long)) return (long)v.GetDouble();
					if (type == typeof(float)) return (float)v.GetDouble();
					if (type == typeof(double)) return v.GetDouble();
					return current;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return type == typeof(bool) ? v.GetBoolean() : current;
				case JsonValueKind.Array:
					Type element = type.IsArray ? type.GetElementType()
						: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
					if (element == null) return current;
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
					foreach (JsonElement e in v.EnumerateArray())
						list.Add(Read(e, element, element.IsValueType ? Activator.CreateInstance(element) : null));
					if (!type.IsArray) return list;
					Array array = Array.CreateInstance(element, list.Count);
					list.CopyTo(array, 0);
					return array;
				case JsonValueKind.Object:
					if (typeof(Object).IsAssignableFrom(type) || type == typeof(string)) return current;
					if (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false)) return current;
					object o = current ?? Activator.CreateInstance(type, true);
					Fill(o, v);
					return o;
				default:
					return current;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation()
		{
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(string name, string text)
		{
			objectName = name;
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		// stand-in: a TextAsset from Resources/<path>.json (or .txt) beside the Aladdin assembly
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
			string asm = Path.GetDirectoryName(typeof(Engine).Assembly.Location);
			foreach (string dir in new[] { AppContext.BaseDirectory, asm })
				foreach (string ext in new[] { ".json", ".txt" })
				{
					if (string.IsNullOrEmpty(dir)) continue;
					string file = Path.Combine(dir, "Resources", path + ext);
					if (File.Exists(file)) return (T)(Object)new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
				}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public sealed class MultilineAttribute : PropertyAttribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}

namespace UnityEngine.SceneManagement
{
	// only named by a using in the scripts
	public static class SceneManager
	{
	}
}
