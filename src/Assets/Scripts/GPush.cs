using UnityEngine;

public class GPush : MonoBehaviour {

	[System.Serializable]
	public class Param{
		public string applicationId = string.Empty;
		public string secret = string.Empty;
		public string senderId = "YOUR_SENDER_ID";
	}

	[System.Serializable]
	public class Account{
		public Param android;
		public Param ios;
	}

	[SerializeField] private Account account;

	private int applicationId;
	private string secret = string.Empty;
	private string senderId = "YOUR_SENDER_ID";
	public bool debug = true;
	public GrowthPush.Environment environment = GrowthPush.Environment.DEVELOPMENT;

	void Awake(){
		
#if UNITY_IOS
		GPush.Param param = account.ios;
#else
		GPush.Param param = account.android;
#endif
		int.TryParse(param.applicationId, out applicationId);
		secret = param.secret;
		senderId = param.senderId;

		environment = GrowthPush.Environment.PRODUCTION;

		if (applicationId == 0) {
			Debug.LogError("Pushのパラメータが不明です！修正して下さい！");
			return;
		}

		GrowthPush.Initialize (applicationId, secret, environment, debug, senderId);
		GrowthPush.TrackEvent ("Launch");
		GrowthPush.SetDeviceTags ();
		GrowthPush.ClearBadge ();
	}

}
