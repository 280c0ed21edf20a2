// Stand-in for the touch observer: a small working replacement that raises TouchDown / TouchUp when its collider is touched.
using UnityEngine;

public delegate void ObserverColliderTouchEventHandler(ObserverTouch source);

public class ObserverTouch
{
    public Collider TouchCollider;

    public ObserverTouch(Collider touchCollider)
    {
        TouchCollider = touchCollider;
    }
}

public class ObserverCollider : MonoBehaviour
{
    public event ObserverColliderTouchEventHandler TouchDown, TouchUp;

    // The engine sends these by name when a touch is pressed / released on this object's enabled collider.
    void OnMouseDown()
    {
        TouchDown?.Invoke(new ObserverTouch(GetComponent<Collider>()));
    }

    void OnMouseUp()
    {
        TouchUp?.Invoke(new ObserverTouch(GetComponent<Collider>()));
    }
}
