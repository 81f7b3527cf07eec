using UnityEngine;

namespace UIQuestionnaire
{
    public class QuestionnaireBase : MonoBehaviour
    {
        // アンケートの状態 (PlayerPrefsに保存)
        protected const string StateKey = "Questionnaire";

        public bool IsActive
        {
            set { gameObject.SetActive(value); }
        }

        // 回答する
        protected void AnswerButton()
        {
            PlayerPrefs.SetString(StateKey, "Answer");
        }

        // 今後回答しない
        protected void NoAnswerButton()
        {
            PlayerPrefs.SetString(StateKey, "NoAnswer");
            IsActive = false;
        }

        // 後で回答する
        protected void LaterAnswerButton()
        {
            PlayerPrefs.SetString(StateKey, "Later");
            IsActive = false;
        }

        // 送信するデータ
        protected string DataCreate()
        {
            return "hash=" + PlayerPrefs.GetString("hash") + "&answer=" + PlayerPrefs.GetString(StateKey);
        }

        // 送信完了
        protected void TransmissionEnd()
        {
            PlayerPrefs.SetString(StateKey, "Transmitted");
            IsActive = false;
        }
    }
}
