/*
 * Shows a web-view ad over the scene object named ActbanaBase when the component starts, the same
 * way the icon component does but with its own view name. WebIconDisp sizes the ad from the
 * object's screen width and the saved DpiRatio, builds the query URL and creates one view on a
 * GameObject named webViewObjectbana. It fits that view to the object's screen rectangle, and the
 * other methods show, hide or destroy it.
 */
using UnityEngine;


public class ActAdWebViewbana : MonoBehaviour
{

    [SerializeField]
    OS os;


    public int AID;
    public bool automaticDisplay;

    public string UrlAdWebViewbana;

    WebViewObject webViewObjectbana;

    GameObject Adobject;

    void Awake()
    {
    }

    void Start()
    {

        WebIconDisp();
    }


    public void WebIconDisp()
    {
        Adobject = GameObject.Find("ActbanaBase");

        float wid = (Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.max.x, 0, 0)).x - Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.min.x, 0, 0)).x);

        // The screen width in pixels is scaled by the saved ratio: wid 300 and DpiRatio 2 give
        // 600, and a missing DpiRatio key reads as 0.
        int iconsize = (int)(wid * PlayerPrefs.GetFloat("DpiRatio"));

        // Checking by name keeps repeated calls from stacking views while webViewObjectbana
        // exists.
        if (GameObject.Find("webViewObjectbana") == null)
        {
            Debug.Log("AdWebViewbana==DispStart");

            string url = UrlAdWebViewbana + "?bkcolor=000000&os=" + (int)os + "&aid=" + AID + "&device=" + PlayerPrefs.GetString("Device") + "&iconsize=" + iconsize;

            Debug.Log("UrlAdWebViewbana==" + url);


            webViewObjectbana = (new GameObject("webViewObjectbana")).AddComponent<WebViewObject>();

            webViewObjectbana.Init((msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            });

            webViewObjectbana.LoadURLWithData(url);

            // Each margin is a distance from its screen edge; top and right subtract the upper
            // corner's screen position from the screen size, because screen y is measured from the
            // bottom.
            webViewObjectbana.SetMargins((int)((Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.min.x,0, 0)).x)), Screen.height - (int)(Camera.main.WorldToScreenPoint(new Vector3(0,Adobject.GetComponent<Renderer>().bounds.max.y, 0)).y), Screen.width - (int)(Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.max.x,0, 0)).x), (int)((Camera.main.WorldToScreenPoint(new Vector3(0,Adobject.GetComponent<Renderer>().bounds.min.y, 0)).y)));


            if (automaticDisplay == true)
            {
                webViewObjectbana.SetVisibility(true);
            }
        }

    }

    public void VisibilityOff()
    {
        webViewObjectbana.SetVisibility(false);

    }

    public void VisibilityOn()
    {
        webViewObjectbana.SetVisibility(true);
    }

    public void iconDestory()
    {
        Destroy(GameObject.Find("webViewObjectbana"));
    }



    enum OS
    {
        Android = 1,
        iOS = 2
    }

}
