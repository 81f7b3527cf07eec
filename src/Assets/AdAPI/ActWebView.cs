/*
 * Shows a web page inside the screen area covered by this object's renderer. Awake adds the
 * WebViewObject with its message callback, so the view exists before Start loads the adview URL
 * and derives margins from the renderer bounds through the AdManager's AdCamera. The visible
 * property then shows or hides it.
 */
using UnityEngine;
using System;

public class ActWebView : MonoBehaviour
{
    private bool _visible = false;
    public bool visible
    {
        set
        {
            _visible = value;
            // The value is kept even without a view and forwarded only when one exists.
            if (w)
            {
                w.SetVisibility(_visible);
            }
        }

        get
        {
            return _visible;
        }
    }

    private WebViewObject w;

    void Awake()
    {
        w = gameObject.AddComponent<WebViewObject>();

        w.Init((msg) =>
        {
            if (msg.Equals("click"))
            {
                Debug.Log("OnClick");
            }
            else
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            }

        });

    }
    void Start()
    {

        System.Text.StringBuilder data = new System.Text.StringBuilder();
        data.Append("http://ads.example/adapi/adview.php");
        data.Append("?os=");
        data.Append("android");
        data.Append("&version=");
        data.Append("103");
        w.LoadURLWithData(data.ToString());

        // Each margin is a distance from its screen edge; screen y rises from the bottom, so top
        // and right subtract the upper corner from the screen size.
        int left = (int)Singleton<AdManager>.Instance.AdCamera.WorldToScreenPoint(new Vector3(GetComponent<Renderer>().bounds.min.x, 0, 0)).x;
        int bottom = (int)Singleton<AdManager>.Instance.AdCamera.WorldToScreenPoint(new Vector3(0, GetComponent<Renderer>().bounds.min.y, 0)).y;
        int right = Screen.width - (int)Singleton<AdManager>.Instance.AdCamera.WorldToScreenPoint(new Vector3(GetComponent<Renderer>().bounds.max.x, 0, 0)).x;
        int top = (Screen.height) - (int)Singleton<AdManager>.Instance.AdCamera.WorldToScreenPoint(new Vector3(0, GetComponent<Renderer>().bounds.max.y, 0)).y;

        w.SetMargins(left, top, right, bottom);

    }

}
