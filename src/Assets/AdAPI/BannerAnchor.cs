/*
 * Keeps this object's vertical position lined up with an ad banner's edge, in play mode and in
 * edit mode. Init finds the cameras and a pixel gap from the screen edge. UpdatePosition turns
 * that gap into a world y for a sprite or an NGUI camera, and LateUpdate repeats this each frame
 * unless timing is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BannerAnchor : MonoBehaviour
{

	public enum Type
	{
		Sprite2D,
		NGUI,
	}
	public enum Point
	{
		TopCenter,
		BottomCenter
	}

	public Type type;
	public Point point;
	public bool timing = false;
	public Camera main_camera;
	public Camera ui_camera;

	private Vector3 banner_point;

	void Start()
	{
		Init();
		UpdatePosition();
	}

	void Init()
	{

		if (main_camera == null)
		{
			main_camera = GameObject.Find("MainCamera").GetComponent<Camera>();
		}
		if (ui_camera == null)
		{
			ui_camera = GameObject.Find("UICamera").GetComponent<Camera>();

		}

		float web_dpiratio = AdManager.WebDpiRatio;
		// A ratio of 0.5 or less gives 100; above that it is 50 per unit, so 1 gives 50 and 2
		// gives 100, and ToolPos is added on top.
		float AdUigap = (web_dpiratio <= 0.5f) ? 100 : 50 * web_dpiratio;
		banner_point.y = AdUigap + PlayerPrefs.GetInt("ToolPos", 0);

	}

	void UpdatePosition()
	{
		if (point == Point.TopCenter)
		{
			if (main_camera == null)
			{
				return;
			}
		}
		else if (type == Type.NGUI)
		{
			if (main_camera == null)
			{
				return;
			}
			if (ui_camera == null)
			{
				return;
			}
		}


		var world = Vector3.zero;

		if (point == Point.TopCenter)
		{
			var screen_point = banner_point;
			screen_point.y = Screen.height - banner_point.y;
			world = main_camera.ScreenToWorldPoint(screen_point);
		}
		else
		{
			world = main_camera.ScreenToWorldPoint(banner_point);
		}

		var position = transform.position;
		if (type == Type.NGUI)
		{
			var sp = main_camera.WorldToScreenPoint(world);
			position.y = ui_camera.ScreenToWorldPoint(sp).y;
		}
		else
		{
			position.y = world.y;
		}
		transform.position = position;
	}

	void LateUpdate()
	{
		if (timing != false) return;
		UpdatePosition();
	}

}
