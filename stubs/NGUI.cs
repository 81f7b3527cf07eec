// Stand-in for NGUI (the UI toolkit): widgets with color, UISprite.spriteName, UILabel.text, UIPanel.depth,
// the UICamera marker, UIInput, and EventDelegate, which calls its target's method by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UI2DSprite : UIWidget
{
}

public class UILabel : UIWidget
{
	public string text { get; set; }
}

public class UIInput : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public int depth { get; set; }
}

public class UICamera : MonoBehaviour
{
}

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	// calls each delegate's method (no parameters, any visibility) on its live target
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del == null || del.target == null || string.IsNullOrEmpty(del.methodName)) continue;
			MethodInfo method = null;
			for (Type t = del.target.GetType(); t != null && method == null; t = t.BaseType)
				method = t.GetMethod(del.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method == null)
			{
				Debug.LogError("EventDelegate: no method " + del.methodName + " on " + del.target.GetType().Name);
				continue;
			}
			try { method.Invoke(del.target, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}
}
