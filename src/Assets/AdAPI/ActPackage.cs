/*
 * Decides whether an ad frame may be shown and toggles it. Awake reads the rate, package name and
 * enable switch from PlayerPrefs and adds an InstallCheckPlugin. EnableDisplay gates on those
 * values, and Display and Close switch the optional ActWebView and the frame together.
 */
using UnityEngine;

public class ActPackage : MonoBehaviour
{
    public GameObject frame;
    public ActWebView actwebview;

    private bool view_stat = false;
    public bool ViewStat { get { return view_stat; } }
    private float delay_time = 0f;
    private bool autoshow = false;

    int rate;
    string installed;
    string adenable;

    InstallCheckPlugin ic;

    void Awake()
    {
        rate = PlayerPrefs.GetInt("actadRate", 0);
        installed = PlayerPrefs.GetString("actadPackage", string.Empty);
        adenable = PlayerPrefs.GetString("adEnable", "adoff");

        ic = gameObject.AddComponent<InstallCheckPlugin>();

    }

    void Start()
    {

    }

    public bool EnableDisplay()
    {
        // The default is adoff, so an unset adEnable key keeps the ad hidden.
        if (adenable != "adon")
        {
            return false;
        }

        if (ic.isInstalled(installed))
        {
            Debug.LogWarning("ActAd: already installed : package=" + installed);
            return false;
        }

        // Range(1,10) on ints yields 1 to 9, so rate 5 passes on 1 to 4 (4 of 9), rate 0 never
        // passes and rate 10 always does.
        if (UnityEngine.Random.Range(1,10) < rate)
        {
            Debug.Log("ActAd: Display OK");
            return true;
        }

        Debug.Log("ActAd: dont Displayed");
        return false;
    }

    public void Display()
    {

        Debug.Log("ActAd:  Display start!!!!!!!");

        if (actwebview != null)
        {
            actwebview.visible = true;
        }
        frame.SetActive(true);
    }

    public void Close()
    {

        Debug.Log("ActAd:  Close start!!!!!!!");

        if (actwebview != null)
        {
            actwebview.visible = false;
        }
        frame.SetActive(false);
    }

}
