using UnityEngine;

/// <summary>
/// Fits a control to the screen's aspect ratio. The controls are laid out for 16:9, so the local x
/// is scaled by the screen's width over height against 16:9.
/// </summary>
public class AutomaticPositioning : MonoBehaviour
{
    const float designAspect = 16f / 9f;

    public void SetPos()
    {
        Vector3 pos = transform.localPosition;
        pos.x *= ((float)Screen.width / Screen.height) / designAspect;
        transform.localPosition = pos;
    }
}
