/*
 * Gives the device a lasting random id and opens an access URL in a web view. Awake creates the
 * view. Start stores the id under the hash key on the first run, then, if the インストールチェック flag is
 * on, loads the URL and shows the view. MemberCheck posts the id and, through Error, hides the
 * view when the request fails.
 */
using UnityEngine;
using System.Collections;
using System;

public class InstalCheck : MonoBehaviour
{
    public bool インストールチェック = true;
    WebViewObject w;

    void Awake()
    {
        w = gameObject.AddComponent<WebViewObject>();
        w.Init(
            cb: (msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            }
            );

    }

    IEnumerator Start()
    {


        if (!PlayerPrefs.HasKey("hash"))
        {
            // Each Range call returns 11111111 to 99999998, so the id is a 16-digit string made
            // once and reused on later runs.
            string hash = UnityEngine.Random.Range(11111111, 99999999).ToString();
            hash = hash + UnityEngine.Random.Range(11111111, 99999999).ToString();
            PlayerPrefs.SetString("hash", hash);
        }

        if (!インストールチェック) yield break;


        System.Text.StringBuilder url = new System.Text.StringBuilder();
        url.Append("http://ads.example/adapi/access_a.php");
        url.Append("?aid=");
        url.Append("YOUR_AD_ID" /*webaid*/);

        Debug.Log("インストールURL = " + url.ToString());

        if (w != null)
        {
            w.LoadURLWithData(url.ToString().TrimEnd(',', '\n', ' '));

            // The left margin equals the screen width and the bottom margin equals its height, so
            // the view gets no visible area.
            w.SetMargins(Screen.width, 1, 1, Screen.height);
            w.SetVisibility(true);
        }

        yield return null;
    }




    IEnumerator MemberCheck()
    {
        System.Text.StringBuilder data = new System.Text.StringBuilder();


        data.Append("hash=");
        data.Append(PlayerPrefs.GetString("hash"));
        data.Append("&os=");
        data.Append("android");
        // The query string is sent as the form field d after passing through Crypt.Encrypt.
        string newdata = Crypt.Encrypt(data.ToString());



        var form = new WWWForm();

        form.AddField("d", newdata);

        using (WWW www = new WWW("http://ads.example/adapi/adview.php", form))
        {
            yield return www;
            try
            {
                if (www.isDone && string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("MemberCheck->SuccessFul:" + www.text);
                }
                else
                {
                    Debug.LogError("MemberCheck->Failed:" + www.error);
                    Error();
                    yield break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Error();
                yield break;
            }
        }
    }

    void Error()
    {
        Debug.LogError("MemberCheck->Error");
        w.SetVisibility(false);
    }

    void OnDestroy()
    {
        w.SetVisibility(false);

    }


}
