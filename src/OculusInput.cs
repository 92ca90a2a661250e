using UnityEngine.Events;

/// <summary>
/// The Oculus controller's buttons and touchpad as events. The controller raises them; listeners
/// add themselves and remove themselves again when destroyed.
/// </summary>
public static class OculusInput
{
    public static UnityEvent OnTouchStart = new UnityEvent();
    public static UnityEvent OnTouchEnd = new UnityEvent();
    public static UnityEvent OnTouchpadLeftUp = new UnityEvent();
    public static UnityEvent OnTouchpadRightUp = new UnityEvent();
    public static UnityEvent OnButtonTwoDown = new UnityEvent();
    public static UnityEvent OnButtonPadUp = new UnityEvent();

    public static UnityAction OnButtonTriggerDown;
    public static UnityAction OnButtonTriggerUp;
}
