/*
 * Shows a web-view ad icon over the scene object named ActiconBase as soon as the component
 * starts. WebIconDisp turns that object's on-screen size into an icon size and a query URL,
 * creates one web view on a new GameObject named webViewObjectIcon, and fits its margins to the
 * object. The visibility and destroy methods then act on that view.
 */
using UnityEngine;


public class ActAdWebViewIcon : MonoBehaviour
{

    [SerializeField]
    OS os;


    public int AID;
    public bool automaticDisplay;

    public string UrlAdWebViewIcon;

    WebViewObject webViewObjectIcon;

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
        Adobject = GameObject.Find("ActiconBase");

        float wid = (Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.max.x, 0, 0)).x - Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.min.x, 0, 0)).x);

        // A renderer spanning screen x 100 to 228 gives wid 128, and with DpiRatio 1.5 iconsize is
        // 192; an unset DpiRatio reads as 0 and makes iconsize 0.
        int iconsize = (int)(wid * PlayerPrefs.GetFloat("DpiRatio"));

        // Because of this lookup by name, no second view is made while a GameObject named
        // webViewObjectIcon exists.
        if (GameObject.Find("webViewObjectIcon") == null)
        {
            Debug.Log("AdWebViewIcon==DispStart");

            // The os value goes into the query as its enum number, 1 for Android or 2 for iOS.
            string url = UrlAdWebViewIcon + "?bkcolor=000000&os=" + (int)os + "&aid=" + AID + "&device=" + PlayerPrefs.GetString("Device") + "&iconsize=" + iconsize;

            Debug.Log("UrlAdWebViewIcon==" + url);


            webViewObjectIcon = (new GameObject("webViewObjectIcon")).AddComponent<WebViewObject>();

            webViewObjectIcon.Init((msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            });

            webViewObjectIcon.LoadURLWithData(url);

            // Margins count inward from each screen edge, with screen y rising from the bottom: on
            // 1080x1920 with the object at x 100-228 and y 1672-1800, left is 100, top 120, right
            // 852 and bottom 1672.
            webViewObjectIcon.SetMargins((int)((Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.min.x,0, 0)).x)), Screen.height - (int)(Camera.main.WorldToScreenPoint(new Vector3(0,Adobject.GetComponent<Renderer>().bounds.max.y, 0)).y), Screen.width - (int)(Camera.main.WorldToScreenPoint(new Vector3(Adobject.GetComponent<Renderer>().bounds.max.x,0, 0)).x), (int)((Camera.main.WorldToScreenPoint(new Vector3(0,Adobject.GetComponent<Renderer>().bounds.min.y, 0)).y)));


            if (automaticDisplay == true)
            {
                webViewObjectIcon.SetVisibility(true);
            }
        }

    }

    public void VisibilityOff()
    {
        webViewObjectIcon.SetVisibility(false);

    }

    public void VisibilityOn()
    {
        webViewObjectIcon.SetVisibility(true);
    }

    public void iconDestory()
    {
        Destroy(GameObject.Find("webViewObjectIcon"));
    }



    enum OS
    {
        Android = 1,
        iOS = 2
    }

}
