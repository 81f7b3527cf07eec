/*
 * Handles scene changes and clear progress. Start reads the ClearStage count from PlayerPrefs and,
 * on StageSelect, reveals one Clear marker per cleared stage, while the coroutines load Title,
 * StageSelect, a chosen stage, the same stage or the next one. Screenchenge blocks a second
 * transition once one has started, and the retry and next coroutines fade the FadeAnime sprite in
 * before loading.
 */
using UnityEngine;
using System.Collections;

public class SeceneChange : MonoBehaviour {
			
	int ClearStage;		
	
	bool Screenchenge;
	tk2dSprite FadeAnime;
	
	
	void Start () 
	{
		//演出用フェードアニメ取得
		if(Application.loadedLevelName != "Title" && Application.loadedLevelName != "StageSelect")
		{
			FadeAnime = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();
		}
		
		ClearStage = PlayerPrefs.GetInt("ClearStage", 0);
		
		Debug.Log("お前のクリアしたステージ数は" + ClearStage);
		
		Debug.Log("お前のクリアしたステージ数は" + ClearStage);
	

			
		if(Application.loadedLevelName != "StageSelect"){return;}
		
		GameObject[] clear = new GameObject[10];
					
		for(int i = 0; i < clear.Length; i++)
		{
			clear[i] = GameObject.Find("Clear" + (i + 1));
			// Markers Clear1 to Clear10 are shown up to the saved count: ClearStage 3 turns on
			// Clear1 to Clear3.
			if(ClearStage >= (i + 1)){clear[i].GetComponent<Renderer>().enabled = true;}
		}
		
	}
	
	//セーブ
	void Save()
	{		
		// The stage number comes from the scene name after its first two characters, so st4 gives
		// 4; the save only ever raises the stored value.
		if(ClearStage < int.Parse(Application.loadedLevelName.Substring(2)))
		{
			int n = int.Parse(Application.loadedLevelName.Substring(2));
			
			Debug.Log("セーブしちゃうぞ" + n);
			
			PlayerPrefs.SetInt("ClearStage", n);
		}

	}
	
	//タイトルシーン
	IEnumerator Title()
	{
		if(Screenchenge){yield break;}
		
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		
		Screenchenge = true;
		
		yield return new WaitForSeconds(0.3f);
		
		Application.LoadLevel("Title");
	}
	
	//次のシーン
	IEnumerator Select()
	{
		if(Screenchenge){yield break;}
			
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		
		Screenchenge = true;
		
		yield return new WaitForSeconds(0.3f);
		
		Application.LoadLevel("StageSelect");
	}

	//次のシーン
	IEnumerator Select_Secene(string stno)
	{
		if(Screenchenge){yield break;}
			
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		
		Screenchenge = true;
		
		yield return new WaitForSeconds(0.3f);
		
		if(Application.loadedLevelName == "st9") {
			Application.LoadLevel("st10");
			yield break;
		}
		
		// A locked stage is refused only after the sound and delay. With ClearStage 2, st3 loads,
		// but st4 clears Screenchenge and stays on this scene.
		if(ClearStage + 1 < int.Parse(stno.Substring(2)))
		{
			Screenchenge = false;
			yield break;
		}
			
		Application.LoadLevel(stno);
	}
	
	//リトライシーン
	IEnumerator Retry_Secene()
	{		
		if(Screenchenge){yield break;}
		
		Screenchenge = true;
		
		//フェードアウトコード
		StartCoroutine(GoAlpha255(FadeAnime, 1.5f, () =>
		{
			Application.LoadLevel(Application.loadedLevel);
		}));

	}
			
		
	//次のシーン
	IEnumerator Next_Secene()
	{
		if(Screenchenge){yield break;}
		
		ClearStage = PlayerPrefs.GetInt("ClearStage", 0);
		
		Screenchenge = true;
		
		//フェードアウトコード
		StartCoroutine(GoAlpha255(FadeAnime, 1.5f, () =>
		{
			if (int.Parse(Application.loadedLevelName.Substring(2)) != 10)
			{				
				Application.LoadLevel(Application.loadedLevel + 1);
			}
			else
			{
			}
		}));		
	}
	
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
	{
		float aTime = 0;
		while(aTime < sec)
		{
			// Adding half the frame time makes the fade last about twice sec: 1.5 gives roughly 3
			// seconds before alpha reaches 1 and cb runs.
			aTime += Time.deltaTime / 2;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (aTime / sec));
			yield return 0;
		}
        if (cb != null)
        {
            cb();
        }
		yield return 0;
	}
}
