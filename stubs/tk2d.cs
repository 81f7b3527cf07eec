// Stand-in for 2D Toolkit (tk2d): sprites, sprite animator, text mesh and camera; only the members the game uses.
// All sprites share ONE collection, a static name<->id table: a name not seen before gets the next id and
// becomes a blank placeholder sprite of PlaceholderSize. A sprite has no sprite (spriteId -1) until SetSprite.
// The sprite keeps the engine stand-in Renderer.size equal to its size*scale, so Renderer.bounds works.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

[RequireComponent(typeof(Renderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	// stand-in: size of every placeholder sprite (pixels = world units here)
	public static readonly Vector3 PlaceholderSize = new Vector3(100f, 100f, 0f);

	static readonly List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();
	static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

	int current = -1;
	Vector3 _scale = Vector3.one;

	public Color color { get; set; } = Color.white;

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; SyncRenderer(); }
	}

	public int spriteId
	{
		get { return current; }
		set
		{
			if (value < 0 || value >= definitions.Count)
			{
				Debug.LogError("tk2d: no sprite with id " + value);
				return;
			}
			current = value;
			SyncRenderer();
		}
	}

	public bool SetSprite(string name)
	{
		int id;
		if (!ids.TryGetValue(name, out id))
		{
			id = definitions.Count;
			definitions.Add(new tk2dSpriteDefinition { name = name });
			ids.Add(name, id);
		}
		spriteId = id;
		return true;
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		return current < 0 ? null : definitions[current];
	}

	// local bounds: centred on the sprite, size*scale
	public Bounds GetUntrimmedBounds()
	{
		return new Bounds(Vector3.zero, ScaledSize());
	}

	Vector3 ScaledSize()
	{
		if (current < 0) return Vector3.zero;
		return new Vector3(Math.Abs(PlaceholderSize.x * _scale.x), Math.Abs(PlaceholderSize.y * _scale.y), Math.Abs(PlaceholderSize.z * _scale.z));
	}

	void SyncRenderer()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.size = ScaledSize();
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	// stand-in: how many times Play() was asked
	public int PlayCount { get; private set; }

	public void Play()
	{
		PlayCount++;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; }
}

public class tk2dCameraSettings
{
	// one world unit per screen pixel in the engine stand-in
	public float orthographicPixelsPerMeter = 1f;
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraSettings CameraSettings { get; } = new tk2dCameraSettings();
}
