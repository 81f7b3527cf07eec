/*
 * Plays music and sound effects through a persistent singleton. Awake adds one looping AudioSource
 * for BGM and se_source_num more for SE, and the BGM and SE classes pair an inspector clip with a
 * volume. Update reapplies those volumes every frame by matching each source's clip against the
 * lists, or sets zero while muted, and the Play methods look clips up by name.
 */
using UnityEngine;

//BGM
[System.Serializable]
public class BGM
{
	[SerializeField]
	private AudioClip clip;
	
	//ボリューム
	[MyRange(0.0f, 1.0f)]
	public float volume = 1.0f;	

	public AudioClip Clip {
		get {
			return (clip != null) ? clip : null;
		}
	}
}

//SE
[System.Serializable]
public class SE
{
	[SerializeField]
	private AudioClip clip;
	
	//ボリューム
	[MyRange(0.0f, 1.0f)]
	public float volume = 1.0f;	
	
	public AudioClip Clip {
		get {
			return (clip != null) ? clip : null;
		}
	}
}


public class SoundManager : Singleton<SoundManager>
{
	
	//ミュートの有無
	public bool bgm_mute = false;
	public bool se_mute = false;
	
	//bgmチャンネル
	[SerializeField]
	private BGM[] bgm_list;
	//seチャンネル
	[SerializeField]
	private SE[] se_list;
	
	//内部用　管理AudioSource
	private AudioSource bgm_source;
	private AudioSource[] se_source;
	
	/// <summary>
	/// This is read only in Awake, so changing it later does not resize the pool.
	/// </summary>
	public int se_source_num = 5;
	
	void Awake()
	{
		//シングルトンチェック
		if(this != Instance)
		{
			// A duplicate removes its whole GameObject, unlike SerifManager, which removes only
			// its component.
			Destroy(this.gameObject);
			return;
		}
		
		//シーンチェンジで破棄されないように
		DontDestroyOnLoad(this.gameObject);
		
		//BGM用のソースを追加
		bgm_source = this.gameObject.AddComponent<AudioSource>();
		
		//bgmはループ再生
		bgm_source.loop = true;
		
		//SE用のソース
		se_source = new AudioSource[se_source_num];
		
		//SE用ソースを追加
		for(int i = 0; i < se_source.Length; i++)
		{
			se_source[i] = this.gameObject.AddComponent<AudioSource>();
		}
	}
	
	void Update()
	{
		//bgmチャンネル
		if(bgm_mute) bgm_source.volume = 0;
		else
		{
			foreach(var bgm in bgm_list)
			{
				// Volume comes from the first list entry with the same clip; a clip not in the
				// list keeps whatever volume it already had.
				if(bgm_source.clip == bgm.Clip)
				{
					bgm_source.volume = bgm.volume;
					break;
				}
			}
		}
		
		//seチャンネル
		if(se_mute) 
		{
			foreach(AudioSource source in se_source)
			{
				source.volume = 0;
			}
		}
		else
		{
			foreach(var se in se_list)
			{
				foreach(AudioSource source in se_source)
				{
					if(source.clip == se.Clip)
					{
						source.volume = se.volume;
					}
				}
			}
		}
	}
	
	//プレイ
	public void PlayBGM(string arg_name , bool arg_loop = true)
	{
		//同じ曲が再生されていたら抜ける
		if(bgm_source.clip != null)
		{
			// A paused track is not playing, so requesting it again stops it and restarts it from
			// the beginning.
			if(bgm_source.clip.name == arg_name && bgm_source.isPlaying)
			{
				return;
			}
		}
		
		foreach(BGM bgm in bgm_list)
		{
			if(bgm.Clip.name == arg_name)
			{
				bgm_source.Stop();
				bgm_source.loop = arg_loop;
				bgm_source.clip = bgm.Clip;
				bgm_source.Play();
				return;
			}
		}
		
		Debug.LogWarning("BGMName \"" + arg_name + "\" Not Found");
	}
	
	//ポーズ
	public void PauseBGM()
	{
		bgm_source.Pause();
	}
	
	//ストップ
	public void StopBGM()
	{
		bgm_source.Stop();
	}
	
	//seプレイ
	public void PlaySE(string arg_name)
	{
		//同じ曲が再生されていたら上書き
		foreach(AudioSource source in se_source)
		{
			if(source.clip != null)
			{
				if(source.clip.name == arg_name)
				{
					// A source already holding this clip is restarted from the start, even if it
					// is still playing.
					source.Play();
					return;
				}
			}
		}
		
		//空いているsourceに代入
		foreach(AudioSource source in se_source)
		{
			// Otherwise the first idle source takes the clip. When every source is busy or the
			// name is missing from se_list, the sound is dropped and the warning is logged.
			if(!source.isPlaying)
			{
				foreach(SE se in se_list)
				{
					if(se.Clip.name == arg_name)
					{
						source.clip = se.Clip;
						source.Play();
						return;
					}
				}
			}
		}
		//ここまでたどり着いたらsourceは全部埋まっているので
		//再生は見送り
		
		//ここにくるのはおかしいヨ
		Debug.LogWarning("SEName \"" + arg_name + "\" Not Found");
	}
	
	//特定のSEを鳴らしているかどうか
	public bool IsPlaySE(string arg_name)
	{
		foreach(AudioSource source in se_source)
		{
			if(source.clip != null)
			{
				if(source.clip.name == arg_name)
				{
					return source.isPlaying;
				}
			}
		}
		
		return false;
	}
	
	//特定SE停止
	public void StopSE(string arg_name)
	{
		foreach(AudioSource source in se_source)
		{
			if(source.clip != null && source.clip.name == arg_name)
			{
				source.Stop();
			}
		}
	}
	
	//すべてのSEを停止
	public void StopAllSE()
	{
		foreach(AudioSource source in se_source)
		{
			source.Stop();
		}
	}
}
