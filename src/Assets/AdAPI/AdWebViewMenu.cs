/*
 * Shows a web page, loaded with the stage number as a query parameter, in a native web view laid
 * over this object's sprite. HintShow creates the view once and reuses it, then reloads,
 * repositions and hides it. HintShow must run before SetVisibilityOn or SetVisibilityOff, since
 * both use the view it creates.
 */
using UnityEngine;


public class AdWebViewMenu : MonoBehaviour
{
    public string UrlAdWebViewMenu;

    WebViewObject webViewObjectMenu;

    public void HintShow(int stage)
    {
        if (webViewObjectMenu == null)
        {
            webViewObjectMenu = (new GameObject("webViewObjectMenu")).AddComponent<WebViewObject>();

            webViewObjectMenu.Init((msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            });
        }

        Debug.Log("UrlAdWebViewMenu==" + UrlAdWebViewMenu + "?stage=" + stage);

        webViewObjectMenu.LoadURL(UrlAdWebViewMenu + "?stage=" + stage);

        // Each margin is the screen distance from one edge to the renderer's bounds, so the view
        // fills the sprite's on-screen rectangle.
        webViewObjectMenu.SetMargins((int)((Camera.main.WorldToScreenPoint(new Vector3(GetComponent<Renderer>().bounds.min.x, 0, 0)).x)), Screen.height - (int)(Camera.main.WorldToScreenPoint(new Vector3(0, GetComponent<Renderer>().bounds.max.y, 0)).y), Screen.width - (int)(Camera.main.WorldToScreenPoint(new Vector3(GetComponent<Renderer>().bounds.max.x, 0, 0)).x), (int)((Camera.main.WorldToScreenPoint(new Vector3(0, GetComponent<Renderer>().bounds.min.y, 0)).y)));

        webViewObjectMenu.SetVisibility(false);
    }

    public void SetVisibilityOn()
    {
        webViewObjectMenu.SetVisibility(true);
    }

    public void SetVisibilityOff()
    {
        webViewObjectMenu.SetVisibility(false);
    }
}
