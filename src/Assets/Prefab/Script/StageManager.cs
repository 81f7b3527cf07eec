/*
 * Tracks the current stage number and records stage progress in PlayerPrefs, posting challenge and
 * clear events to a stats server through WWW forms. Start gets the UIManager and its AdManager.
 * For a stage scene it also reads the stage number from the scene name and hides the joint object.
 * Save is called from UIManager.DisableClearBtn: it marks the stage cleared and logs it. It then
 * reopens the joint screen, or after stage 25 fades to white and loads the ending scene.
 */
using UnityEngine;
using System.Collections;

public class StageManager : Singleton<StageManager> 
{
	//広告マネージャー
	AdManager adManager;
	//UIマネージャー
	UIManager uiManager;
	//Joint
	GameObject jointObj;
	//現在の地点を指す
	int nowStage;

	// Use this for initialization
	void Start () {
		if (UIManager.Instance != null)
		{
			uiManager = UIManager.Instance;

		}
		if(uiManager != null )
		{
			adManager = uiManager.p_adManager;

		}

		allClear = string.Empty;


		switch(MyAction.GetSceneName())
		{
			case "TrueEnd":
			break;

			case "StageSelect":
			break;

			case "Ending1":
			break;

			case "Ending2":
			break;

			case "Op":
			break;

			case "Result1":
			break;

			case "Result2":
			break;

			default:
			// A stage scene name is a two-character prefix followed by the number, so a name like
			// st12 gives 12; any other name that reaches this default makes int.Parse throw.
			nowStage = int.Parse(MyAction.GetSceneName().Substring(2));

			// The challenge record is written once per stage: the first visit stores a marker and
			// posts it, and later visits find the key non-empty and skip the request.
			if (PlayerPrefs.GetString("CharengeStage" + nowStage.ToString(), string.Empty) == string.Empty)
			{
				PlayerPrefs.SetString("CharengeStage" + nowStage.ToString(), "End");
				StartCoroutine(logToCharengeServer());
			}

			// Index 1 of the UIManager's inActivs array is the joint object; UIManager.Awake
			// switches inActivs objects on, so it is hidden here until the stage is cleared.
			jointObj = uiManager.p_inActivs[1];
			if (jointObj.activeSelf) jointObj.SetActive(false);


			break;
		}
	}


	public void Save()
	{
		AudioController.Play ("正解音");

		if(PlayerPrefs.GetString("ClearStage" + nowStage.ToString(), string.Empty) == string.Empty)
		{
			PlayerPrefs.SetString("ClearStage" + nowStage.ToString(), "Clear");
		}

		StartCoroutine("logToServer");

		// 25面じゃなければ
		if(nowStage != 25)
		{
			// EnableJoint waits one frame, then lifts the input block, shows the rectangle ad and
			// activates the joint.
			StartCoroutine("EnableJoint");
		}

		// 25面クリア、エンディングへ
		else 
		{
		 	Singleton<BtnManager>.Instance.EnableDefence();

			uiManager.fadeAnime.color = Color.white;
			MyExtention.InVisible(uiManager.fadeAnime);

			StartCoroutine(MyEffect.AlphaFade(uiManager.fadeAnime,3f, 255f, () =>
			{
				Application.LoadLevel("ED");
			}));
		}
	}

	IEnumerator EnableJoint()
	{
		yield return null;
		Singleton<BtnManager>.Instance.DisableDefece();
		Singleton<AdManager>.Instance.RectangleShow("レクタングル");
		jointObj.SetActive(true);
	}

	IEnumerator logToCharengeServer()
	{
		WWWForm form = new WWWForm();

		form.AddField("hash", PlayerPrefs.GetString("hash"));
		form.AddField("os", 1);
		form.AddField("charengestage", nowStage);

		WWW www = new WWW("http://stats.example/araddin/charenge_update.php", form);

		yield return www;
	}

		


	private string allClear;
	IEnumerator logToServer()
	{
		WWWForm form = new WWWForm();

		form.AddField("hash", PlayerPrefs.GetString("hash"));
		form.AddField("os", 1);

		if(allClear == string.Empty )
		{
			form.AddField("clearstage", nowStage);
		}

		WWW www = new WWW("http://stats.example/araddin/clear_update.php", form);

		yield return www;
	}
}
