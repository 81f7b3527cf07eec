// Stand-in for the Unity engine (UnityEngine): Object (with Unity's null rules), Component, Behaviour,
// MonoBehaviour (coroutines, Invoke, print), GameObject (active hierarchy, components), Transform, ScriptableObject.
// The lifecycle, frame loop and destruction live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && (object)c.go != null ? c.go.objectName : objectName; }
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.Destroy(obj, true);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (IsNull(go)) return;
			Transform t = go.transform;
			while ((object)t.parentT != null) t = t.parentT;
			t.go.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Engine.components)
				if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) return c;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go.transform; } }

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, Type.EmptyTypes);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)Engine.Call(this, m, null);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeFlag = true, dontDestroy, destroying;
		readonly Transform trans;

		public GameObject(string name)
		{
			objectName = name;
			Engine.objects.Add(this);
			trans = (Transform)Engine.AddComponent(this, typeof(Transform));
		}

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which rejects a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public Transform transform { get { return trans; } }

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get { return activeFlag && ((object)trans.parentT == null || trans.parentT.go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps)
				if (!c.destroyed && c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in comps)
				if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		/// <summary>
		/// The whole name must match; a path with slashes is not followed down the hierarchy,
		/// unlike Unity's GameObject.Find.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects)
				if (!g.destroyed && g.objectName == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		public Quaternion rotation { get; set; } = Quaternion.identityValue;

		/// <summary>
		/// World position is the sum of the local positions up the chain of parents, leaving out
		/// their rotation and scale, unlike Unity, which applies both.
		/// </summary>
		public Vector3 position
		{
			get { return (object)parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = (object)parentT == null ? value : value - parentT.position; }
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}

		/// <summary>
		/// localPosition is kept, so the object moves with its new parent, unlike Unity, whose
		/// SetParent and parent setter keep the world position by default.
		/// </summary>
		public void SetParent(Transform p)
		{
			if (IsNull(p)) p = null;
			for (Transform t = p; (object)t != null; t = t.parentT)
				if (t == this) return;
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = p;
			if ((object)p != null) p.children.Add(this);
			Engine.SyncTree(go);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}
}
