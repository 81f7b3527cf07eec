/*
 * Hosts an ad web view added to this GameObject, either as a fixed-size banner or as a rectangle
 * fitted to given bounds. Either init method creates and loads the view, works the four edge
 * margins into the shared left, top, right and bottom fields, and shows it at once when the
 * settings ask for automatic display. Afterwards IsWebView, Show and Hide toggle its visibility.
 */
using UnityEngine;

public class AdWebViewBanner : MonoBehaviour
{
    float webdpiratio = 0;

    int left = 0;
    int top = 0;
    int right = 0;
    int bottom = 0;

    WebViewObject webviewobject = null;

    bool iswebview = false;
    /// <summary>
    /// Setting the flag before an init call only records it; the view picks it up when an init
    /// call's automatic display sets it again.
    /// </summary>
    public bool IsWebView
    {
        set
        {
            iswebview = value;

            if (webviewobject != null)
            {
                webviewobject.SetVisibility(iswebview);
            }
        }

        get
        {
            return iswebview;
        }
    }


    public void BannerInit(Camera adcamera, AdSetting.WebView.BannerList param, float _webdpiratio)
    {

        var ad_tk2dcamera = adcamera.GetComponent<tk2dCamera>();
        float ad_pixelspermeter = ad_tk2dcamera.CameraSettings.orthographicPixelsPerMeter;

        webdpiratio = _webdpiratio;

        // The banner is 640x100 scaled by half the ratio: on 1080x1920 with ratio 2 it stays
        // 640x100, so top is 1820 and left centres it at (1080-640)/2 = 220.
        top = Screen.height - (int)(100 * webdpiratio * 0.5);
        left = (Screen.width - (int)(640 * webdpiratio * 0.5)) / 2;

        string location = string.Empty;

        webviewobject = gameObject.AddComponent<WebViewObject>();

        webviewobject.Init((msg) =>
        {
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        });

        webviewobject.LoadURLWithData(location);

        // For TOP the 1820 gap moves to the bottom margin, leaving a strip along the top edge;
        // otherwise bottom keeps its field value, 0 on a first call, and the strip sits at the
        // bottom. Right mirrors left to centre it.
        if (param.gravity == AdSetting.WebView.Gravity.TOP)
        {
            location = "http://ads.example/adapi/"
                + "header.php?aid="
                + "YOUR_AD_ID" /*webaid*/
                + "&type="
                + param.TypeToString;

            webviewobject.LoadURLWithData(location);
            bottom = top;
            top = 0;
            right = left;
            webviewobject.SetMargins(left, top, right, bottom);
        }
        else
        {
            location = "http://ads.example/adapi/"
                + "footer.php?aid="
                + "YOUR_AD_ID" /*webaid*/
                + "&type="
                + param.TypeToString;

            webviewobject.LoadURLWithData(location);
            right = left;
            webviewobject.SetMargins(left, top, right, bottom);
        }

        if (param.automaticDisplay == true)
        {
            IsWebView = true;
        }
    }

    public void RectangleInit(Camera adcamera, Bounds bounds, AdSetting.WebView.BannerList param, float _webdpiratio)
    {
        var ad_tk2dcamera = adcamera.GetComponent<tk2dCamera>();
        float ad_pixelspermeter = ad_tk2dcamera.CameraSettings.orthographicPixelsPerMeter;

        webdpiratio = _webdpiratio;

        string location = string.Empty;

        location = "http://ads.example/adapi/"
                + "rectangle.php?aid="
                + "YOUR_AD_ID" /*webaid*/
        ;

        webviewobject = gameObject.AddComponent<WebViewObject>();

        webviewobject.Init((msg) =>
        {
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        });

        webviewobject.LoadURLWithData(location);

        // Traced on 1080x1920 with ratio 1, the bounds' top at screen y 1500 and right edge at x
        // 800: top is 420, left 1080-400 = 680, and right and bottom add the bounds' world size to
        // 400 and 1500.
        top = Screen.height - (int)adcamera.WorldToScreenPoint(Vector3.up * bounds.max.y).y;
        left = Screen.width - (int)(adcamera.WorldToScreenPoint(Vector3.right * bounds.max.x).x * 0.5f * webdpiratio);
        right = Screen.width - left + (int)(bounds.size.x);
        bottom = Screen.height - top + (int)(bounds.size.y);

        webviewobject.SetMargins(left, top, right, bottom);

        if (param.automaticDisplay == true)
        {
            IsWebView = true;
        }
    }

    public void Show()
    {
        IsWebView = true;
    }

    public void Hide()
    {
        IsWebView = false;
    }

}
