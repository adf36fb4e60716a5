using UnityEngine;

public class Touch_Inputs : MonoBehaviour
{
    public static Touch_Inputs Instance;

    //raised when the touch is lifted; touch_position then holds where it was
    public static event System.Action OnRelease;

    public Vector3 touch_position;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Input.touchCount == 0)
            return;
        Touch touch = Input.GetTouch(0);
        touch_position = touch.position;
        if (touch.phase == TouchPhase.Ended && OnRelease != null)
            OnRelease();
    }
}
