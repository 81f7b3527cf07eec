/*
 * Looks up the top and bottom toolbar objects by name on Awake and computes the world position of
 * the screen's bottom centre.
 */
using UnityEngine;

public class ToolBarManager : MonoBehaviour 
{
	//フッター用の背景 
	private GameObject footerBannerBase;

	//ツールバーオブジェクト 
	private GameObject bottomToolbar;
	private GameObject topToolBar;

 	private Vector3 toolBarPos;

	void Awake () 
	{
		bottomToolbar = GameObject.Find("BottomToolbar");
		topToolBar = GameObject.Find("TopToolbar");
		Vector3 footerPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, 0, 0));
	}
}
