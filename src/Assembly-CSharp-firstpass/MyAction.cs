/*
 * Static helpers that turn a Transform's Collider off for a while, read the loaded scene's name,
 * and shift a GameObject, tk2dSprite or UISprite along one local axis with the X_Move and Y_Move
 * overloads.
 */
using UnityEngine;
using System.Collections;

public static class MyAction {
	public static IEnumerator OneTimeColliderOff(Transform _hit, float _time=1f){
		_hit.GetComponent<Collider>().enabled = false;
		// This only runs through StartCoroutine. The collider stays disabled for _time seconds (1
		// by default) and is then re-enabled. A Transform with no Collider makes the first line
		// throw.
		yield return new WaitForSeconds(_time);
		_hit.GetComponent<Collider>().enabled = true;
	}
	
	public static string GetSceneName(){
		return  Application.loadedLevelName;
	}
	
	public static bool isInStage(){
		// True when the scene name starts with "st", e.g. "st1". A name shorter than two
		// characters makes Substring throw.
		return  GetSceneName().Substring(0,2) == "st";
	}

	public static void X_Move(GameObject _object, float _value=0){
		var temp = _object.transform.localPosition;
		// Adds _value to local x only. With the default of 0 the position is written back
		// unchanged. The Y_Move overloads do the same on y.
		_object.transform.localPosition = new Vector3 (
			temp.x+_value,
			temp.y,
			temp.z
		);
	}
	
	public static void X_Move(tk2dSprite _object, float _value=0){
		var temp = _object.transform.localPosition;
		_object.transform.localPosition = new Vector3 (
			temp.x+_value,
			temp.y,
			temp.z
			);
		
	}
	
	public static void X_Move(UISprite _object, float _value=0){
		var temp = _object.transform.localPosition;
		_object.transform.localPosition = new Vector3 (
			temp.x+_value,
			temp.y,
			temp.z
			);
		
	}

	public static void Y_Move(GameObject _object, float _value=0){
		var temp = _object.transform.localPosition;
		_object.transform.localPosition = new Vector3 (
			temp.x,
			temp.y+_value,
			temp.z
			);
		
	}
	
	public static void Y_Move(tk2dSprite _object, float _value=0){
		var temp = _object.transform.localPosition;
		_object.transform.localPosition = new Vector3 (
			temp.x,
			temp.y+_value,
			temp.z
		);
		
	}
	
	public static void Y_Move(UISprite _object, float _value=0){
		var temp = _object.transform.localPosition;
		_object.transform.localPosition = new Vector3 (
			temp.x,
			temp.y+_value,
			temp.z
		);
		
	}
}
