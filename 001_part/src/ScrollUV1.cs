using System;
using UnityEngine;

/// This script updates texture offset according to time.

[System.Serializable]
public partial class ScrollUV1 : MonoBehaviour {
    public float scrollSpeed_X;
    public float scrollSpeed_Y;
    public float scrollSpeed_Z;
    // 1 sets a three-value offset, any other value a two-value one.
    public int z;
    public ScrollUV1() {
        scrollSpeed_X = 0.5f;
        scrollSpeed_Y = 0.5f;
        scrollSpeed_Z = 0.5f;
    }
    public virtual void Update() {
        // At 0.5 per second, after 3 seconds of game time the offset is 1.5.
        float offset_x = Time.time * scrollSpeed_X;
        float offset_y = Time.time * scrollSpeed_Y;
        float offset_z = Time.time * scrollSpeed_Z;
        // Using material gives this renderer its own copy, leaving shared materials unscrolled.
        if (z == 1) GetComponent<Renderer>().material.mainTextureOffset = new Vector3(offset_x, offset_y, offset_z);
        else GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset_x, offset_y);
    }
}
