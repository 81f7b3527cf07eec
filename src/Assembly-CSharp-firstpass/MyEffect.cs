/*
 * Shared effects for tk2d and NGUI sprites and labels. Alpha and color fades lerp from the current
 * value toward a 0-255 target and then call an optional callback. Timed collider lockouts grey a
 * sprite out, a tap pulse briefly enlarges a sprite, and a PlayerPrefs flag records the review
 * answer. The coroutines do nothing until passed to StartCoroutine, and they advance one frame per
 * step using Time.deltaTime. The overloads for each sprite type repeat the same body.
 */
using UnityEngine;
using System.Collections;
using System;

using FGenerics;

public static class MyEffect {
	public static void SetReviewMemory(){
		// Writes the key and value that isReviewed compares against, so both must stay identical.
		PlayerPrefs.SetString("AnswerReview", "ReviewOK");
	}

	public static bool isReviewed(){
		string temp = PlayerPrefs.GetString("AnswerReview",  string.Empty);
		return temp == ("ReviewOK");
	}

	
	
	//★★★★★ マトリックス破壊作成時に手間を減らすための処理
	/// ■ 何番目なのかをInt型で返す
	public static int GetObjectNo(Transform _hit, int _no){
		// Parses the name from index _no onward, e.g. name "Block12" with _no 5 gives 12. A
		// non-numeric tail makes int.Parse throw, and an _no past the name's length makes
		// Substring throw.
		return int.Parse(_hit.name.Substring(_no));
	}
	
	public static void ResetValue(params object[] _value){
		// 値をリセットする
		for(int i=0; i<_value.Length; i++){
			_value[i] = 0;
		}
	}

	public static void ResetValue(params string[] _value){
		// 値をリセットする
		for(int i=0; i<_value.Length; i++){
			_value[i] = string.Empty;
		}
	}
	

	
	public static void InvailCollider(params GameObject[] _sprite){
		foreach(GameObject temp in _sprite){
			temp.InVailCollider();
		}
	}
	
	public static void InvailCollider(params tk2dSprite[] _sprite){
		foreach(tk2dSprite temp in _sprite){
			temp.InVailCollider();
		}
	}
	
	public static void InvailCollider(params UISprite[] _sprite){
		foreach(UISprite temp in _sprite){
			temp.InVailCollider();
		}
	}
	
	//タップ時に一瞬拡大する
	public static IEnumerator TapScaleEffect(tk2dSprite _sprite){
		Vector3 originScale = _sprite.scale;
		
		_sprite.InVailCollider();
		// Grows x and y by 10% for 0.1 s with z forced to 1. Afterwards it restores the saved
		// originScale, again with z set to 1.
		_sprite.scale = new Vector3(_sprite.scale.x * 1.1f, _sprite.scale.y * 1.1f, 1f);
		yield return new WaitForSeconds(0.1f);
		_sprite.scale = new Vector3(originScale.x, originScale.y, 1f);
		_sprite.VailCollider();
	}

	//★★★★★ 画像のメソッド共通化
	/// ■ アルファを変えるメソッド
	public static IEnumerator AlphaFade(tk2dSprite _sprite, float _time, float _targetA = 255, Action cb = null){
		// _targetA is on a 0-255 scale and is divided by 255 for Color. Example: from alpha 0 with
		// _time 0.5 and target 255, at 0.25 s elapsed t is 0.5, so alpha is 0.5. With _time 0, the
		// first step divides a positive time by zero. Lerp then clamps the infinite t to 1, and
		// the loop ends.
		float addTime = 0;
		float startA = _sprite.color.a;
		while(addTime <= _time){
			addTime  += Time.deltaTime;
			float a  = Mathf.Lerp(startA, _targetA/255, addTime/_time);
			_sprite.color= new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			yield return null;
		}
		// Sets the exact target, because the last loop step can stop short of t = 1, and then
		// fires cb once.
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA/255);
		if(cb != null){
			cb();
		}
	}
	
	public static IEnumerator AlphaFade(UI2DSprite _sprite, float _time, float _targetA = 255, Action cb = null){
		float addTime = 0;
		float startA = _sprite.color.a;
		while(addTime <= _time){
			addTime  += Time.deltaTime;
			float a  = Mathf.Lerp(startA, _targetA/255, addTime/_time);
			_sprite.color= new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			yield return null;
		}
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA/255);
		if(cb != null){
			cb();
		}
	}

	public static IEnumerator AlphaFade(UISprite _sprite, float _time, float _targetA = 255, Action cb = null){
		float addTime = 0;
		float startA = _sprite.color.a;
		while(addTime <= _time){
			addTime  += Time.deltaTime;
			float a  = Mathf.Lerp(startA, _targetA/255, addTime/_time);
			_sprite.color= new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			yield return null;
		}
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA/255);
		if(cb != null){
			cb();
		}
	}
	
	public static IEnumerator AlphaFade(UILabel _sprite, float _time, float _targetA = 255, Action cb = null){
		float addTime = 0;
		float startA = _sprite.color.a;
		while(addTime <= _time){
			addTime  += Time.deltaTime;
			float a  = Mathf.Lerp(startA, _targetA/255, addTime/_time);
			_sprite.color= new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			yield return null;
		}
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA/255);
		if(cb != null){
			cb();
		}
	}
	

	/// ■ 色を指定して変えるメソッド
	public static IEnumerator ColorFade(tk2dSprite _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null){
		// Lerps r, g and b together toward targets on a 0-255 scale and leaves alpha untouched.
		// The defaults of 255 fade to white. Example: a target of (255,0,0) from white ends at
		// (1,0,0).
		float addTime = 0;
		float startR = _sprite.color.r;
		float startG = _sprite.color.g;
		float startB = _sprite.color.b;
		while(addTime <= _time){
			addTime  += Time.deltaTime;
			float r  = Mathf.Lerp(startR, _targetR/255, addTime/_time);
			float g  = Mathf.Lerp(startG, _targetG/255, addTime/_time);
			float b  = Mathf.Lerp(startB, _targetB/255, addTime/_time);
			_sprite.color= new Color(r, g, b, _sprite.color.a);
			yield return null;
		}
		// Writes the exact target color after the loop and only then calls cb.
		_sprite.color = new Color(_targetR/255,_targetG/255,_targetB/255, _sprite.color.a);
		if(cb != null){
			cb();
		}
	}
	
	public static IEnumerator ColorFade(UISprite _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null){
		float addTime = 0;
		float startR = _sprite.color.r;
		float startG = _sprite.color.g;
		float startB = _sprite.color.b;
		while(addTime <= _time){
			addTime  += Time.deltaTime;
			float r  = Mathf.Lerp(startR, _targetR/255, addTime/_time);
			float g  = Mathf.Lerp(startG, _targetG/255, addTime/_time);
			float b  = Mathf.Lerp(startB, _targetB/255, addTime/_time);
			_sprite.color= new Color(r, g, b, _sprite.color.a);
			yield return null;
		}
		_sprite.color = new Color(_targetR/255,_targetG/255,_targetB/255, _sprite.color.a);
		if(cb != null){
			cb();
		}
	}

	public static IEnumerator ColorFade(UILabel _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null){
		float addTime = 0;
		float startR = _sprite.color.r;
		float startG = _sprite.color.g;
		float startB = _sprite.color.b;
		while(addTime <= _time){
			addTime  += Time.deltaTime;
			float r  = Mathf.Lerp(startR, _targetR/255, addTime/_time);
			float g  = Mathf.Lerp(startG, _targetG/255, addTime/_time);
			float b  = Mathf.Lerp(startB, _targetB/255, addTime/_time);
			_sprite.color= new Color(r, g, b, _sprite.color.a);
			yield return null;
		}
		_sprite.color = new Color(_targetR/255,_targetG/255,_targetB/255, _sprite.color.a);
		if(cb != null){
			cb();
		}
	}

	/// ■ スプライトのコリジョンを指定時間オフにするメソッド（グレーになって押せないようになって指定時間後に戻る）
	public static IEnumerator OneTimeColliderOff(tk2dSprite _sprite, float _time){
		// Greys the sprite and disables whichever of a Collider and a Collider2D is present, for
		// _time seconds. Both are then re-enabled, and the color ends as white rather than the
		// color it had before.
		_sprite.color = Color.gray;
		if(_sprite.GetComponent<Collider>() != null)_sprite.GetComponent<Collider>().enabled = false;
		if(_sprite.GetComponent<Collider2D>() != null)_sprite.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(_time);
		if(_sprite.GetComponent<Collider>() != null)_sprite.GetComponent<Collider>().enabled = true;
		if(_sprite.GetComponent<Collider2D>() != null)_sprite.GetComponent<Collider2D>().enabled = true;
		_sprite.color = Color.white;
	}

	public static IEnumerator OneTimeColliderOff(UISprite _sprite, float _time){
		_sprite.color = Color.gray;
		if(_sprite.GetComponent<Collider>() != null)_sprite.GetComponent<Collider>().enabled = false;
		if(_sprite.GetComponent<Collider2D>() != null)_sprite.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(_time);
		if(_sprite.GetComponent<Collider>() != null)_sprite.GetComponent<Collider>().enabled = true;
		if(_sprite.GetComponent<Collider2D>() != null)_sprite.GetComponent<Collider2D>().enabled = true;
		_sprite.color = Color.white;
	}

	
	
	
	//★★★★★ ０から２５５に変える
	public static IEnumerator GoAlpha255(UISprite sprite, float sec, Action cb){
		// aTime grows by half of each frame's deltaTime, so the fade from 0 to 1 takes about twice
		// sec in real seconds, e.g. sec 1 takes about 2 s. Alpha starts from 0 whatever its
		// current value, and no snap to an exact value follows the loop.
		float aTime = 0;
		while(aTime < sec){
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (aTime / sec));
			yield return 0;
		}
		if(cb != null){
			cb();
		}
		// One more frame passes after cb before the coroutine finishes.
		yield return 0;
	}
	//★★★★★ ２５５から０に変える
	public static IEnumerator GoAlpha0(UISprite sprite, float sec, Action cb){
		float aTime = 0;
		while(aTime < sec){
			aTime += Time.deltaTime / 2;
			// Mirrors GoAlpha255: alpha falls from 1 toward 0 at half the rate of real time, over
			// about 2 × sec seconds.
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (sec - aTime) / sec);
			yield return 0;
		}
		if(cb != null){
			cb();
		}
		yield return 0;
	}
	
	//★★★★★ ０から２５５に変える
	public static IEnumerator GoAlpha_tk2d_255(tk2dSprite sprite, float sec, Action cb){
		float aTime = 0;
		while(aTime < sec){
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (aTime / sec));
			yield return 0;
		}
		if(cb != null){
			cb();
		}
		yield return 0;
	}
	//★★★★★ ２５５から０に変える
	public static IEnumerator GoAlpha_tk2d_0(tk2dSprite sprite, float sec, Action cb){
		float aTime = 0;
		while(aTime < sec){
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (sec - aTime) / sec);
			yield return 0;
		}
		if(cb != null){
			cb();
		}
		yield return 0;
	}
	
	//★★★★★ 透明度をリセットした後に新しい番号に変える
	public static IEnumerator ReGoAlpha0(tk2dSprite sprite, float sec, float StartAlpha, float TargetAlpha, Action cb){
		float aTime = 0;
		float alphaNumber =0;
		while(aTime < sec){
			aTime += Time.deltaTime / 2;
			// The plain fade-out value is offset by TargetAlpha/255, so alpha runs from 1 +
			// TargetAlpha/255 down to about TargetAlpha/255. Example: TargetAlpha 51 starts at 1.2
			// and settles near 0.2.
			alphaNumber = (sec - aTime) / sec + TargetAlpha / 255;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alphaNumber);
			yield return 0;
		}
		if(cb != null){
			cb();
		}
		yield return 0;
	}
	
	public static IEnumerator ReGoAlpha255(tk2dSprite sprite, float sec, float StartAlpha, float TargetAlpha, Action cb){
		float aTime = 0;
		
		// StartAlpha/255 is added to aTime before dividing by sec, which shifts the starting
		// alpha.
		float ConvertStartAlphaToTime = StartAlpha / 255;
		// The loop stops once aTime reaches TargetAlpha/255 × sec. Example: with sec 1, StartAlpha
		// 0 and TargetAlpha 127.5, it stops at aTime 0.5 with alpha about 0.5, after about 1 real
		// second.
		float ConvertTargetAlphaToTime = (1 - TargetAlpha / 255) * sec;
		
		while(aTime + ConvertTargetAlphaToTime < sec ){
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (aTime + ConvertStartAlphaToTime) / sec);
			yield return 0;
		}
		if(cb != null){
			cb();
		}
		yield return 0;
	}
	
	
}
