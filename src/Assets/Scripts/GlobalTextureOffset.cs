using UnityEngine;

/// <summary>
/// テクスチャのオフセットを扱うクラス
/// </summary>
public class GlobalTextureOffset : MonoBehaviour {
	
	/// <summary>
	/// 速さ
	/// </summary>
	[SerializeField] protected Vector2 speed = new Vector2(0,0);

	/// <summary>
	/// 速さ
	/// </summary>
	protected Vector2 init_speed;

	/// <summary>
	/// オフセット
	/// </summary>
	protected float offset_x = 0.0f;

	/// <summary>
	/// オフセット
	/// </summary>
	protected float offset_y = 0.0f;

	/// <summary>
	/// 起動時処理
	/// </summary>
	protected virtual void Start(){
		// Without a Renderer, Update is turned off, since it needs one every frame.
		if(GetComponent<Renderer>() == null){
			enabled = false;
		}

		init_speed = speed;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	protected virtual void Update(){
		// speed is in hundredths of UV per second and scrolls opposite its sign: speed.x 50 moves
		// the offset by -0.5 per second.
		offset_x += Time.deltaTime * speed.x/100 * -1;
		offset_y += Time.deltaTime * speed.y/100 * -1;

		offset_x = (offset_x >= 1 || offset_x <= -1) ? 0 : offset_x;
		offset_y = (offset_y >= 1 || offset_y <= -1) ? 0 : offset_y;

		Vector2 offset = Vector2.right * offset_x + Vector2.up * offset_y;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
	}
}
