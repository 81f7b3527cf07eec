/*
 * Dispatches taps. On each mouse press it raycasts into 3D from the main camera and then samples
 * the 2D point under the UI camera, passing any hit transform to UIManager, BtnManager and
 * GameManager when each is set. Two inspector enums then choose per-frame swipe raycasts or
 * accelerometer polling, and SmallShakeEffect plays the camera's shake animation.
 */
using UnityEngine;

public class PlayerAction : Singleton<PlayerAction>
{
    [SerializeField]
    private isUseSwipe スワイプを使うか;
    public isUseSwipe p_スワイプを使うか
    {
        get { return スワイプを使うか; }
        set { スワイプを使うか = value; }
    }

    [SerializeField]
    private isUseAccelerate 加速度を取得するか;
    public isUseAccelerate p_加速度は必要か
    {
        get { return 加速度を取得するか; }
        set { 加速度を取得するか = value; }
    }

    public enum isUseSwipe
    {
        使用する,
        使用しない,
    }

    public enum isUseAccelerate
    {
        取得する,
        取得しない,
    }

    public BtnManager btnManager;
    public UIManager uiManager;
    public GameManager gameManager;
    [SerializeField]
    private AdManager adManager;

    public tk2dCamera tk2dCamera;
    public UICamera uiCamera;


    public void SmallShakeEffect()
    {
        // Needs an Animation component on the tk2dCamera object with a clip named ShakeEffect.
        this.tk2dCamera.GetComponent<Animation>().Play("ShakeEffect");
    }

    void OnEnable()
    {
        // Each time the component is enabled, this overwrites any inspector value with the
        // GameManager singleton.
        gameManager = Singleton<GameManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                var transform = hit.transform;
                print("3D Hit Name =======" + transform);
                if (uiManager != null)
                {
                    uiManager.UIAction(transform);
                }
                if (btnManager != null)
                {
                    btnManager.BtnAction(transform);
                }
                if (gameManager != null)
                {
                    gameManager.CommonTouchAction(transform);
                }
            }
            // The return leaves Update, so in that frame the swipe and accelerometer steps below
            // are skipped as well.
            if (uiCamera == null)
            {
                return;
            }
            var worldPoint = uiCamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            Collider2D hitCollider2D = Physics2D.OverlapPoint(worldPoint);
            if (hitCollider2D)
            {
                var transform = hitCollider2D.transform;
                print("2D Hit Name =======" + transform);
                if (uiManager != null)
                {
                    uiManager.UIAction2D(transform);
                }
                if (btnManager != null)
                {
                    btnManager.BtnAction2D(transform);
                }
                if (gameManager != null)
                {
                    gameManager.CommonTouchAction2D(transform);
                }
            }
        }

        // Swipe handling wins: the accelerometer is read only when swipe use is off, and
        // gameManager must be set for either call.
        if (スワイプを使うか == isUseSwipe.使用する)
        {
            if (Input.touchCount > 0)
            {
                GetObjectName();
            }
        }
        else if (加速度を取得するか == isUseAccelerate.取得する)
        {
            gameManager.GetAccelerateInfo();
        }
    }
    void GetObjectName()
    {
        // While touches are present, the ray is cast from the mouse position, and only 3D hits
        // reach GameManager.GetTouchInfo.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            var transform = hit.transform;
            gameManager.GetTouchInfo(transform);
        }
    }
}
