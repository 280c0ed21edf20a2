/*
 * Checks two menu and geometry behaviours: that the level-page slide ends with the new page under
 * the camera, and that SteeringControl.getBoundingRect matches a screen rect built by hand from
 * the eight projected corners of a unit box.
 */
using UnityEngine;
using Xunit;
using static Driver;

public class MendTests
{
    [Fact]
    public void NextLevelPageSlidesInUnderTheCameraAtATrucksMarker()
    {
        // After half a second the second page has slid to x = 0 and the first page sits at -3.
        Fresh("wait 1.1", "tap btnPlay", "tap btnTNext", "tap btnGo", "wait 0.3", "tap btnLNext", "wait 0.5");
        Assert.Equal(0, Find("page1").transform.localPosition.x, 3);
        Assert.Equal(-3, Find("page0").transform.localPosition.x, 3);
    }

    [Fact]
    public void BoundingRectSpansAllEightCornersWithTheCameraFacingBack()
    {
        EngineHost.Reset();
        var cam = new GameObject("GUICamera").AddComponent<Camera>();
        // The camera is turned 180 degrees to face back toward negative z and tilted 30 degrees,
        // so the corners project unevenly.
        cam.transform.rotation = Quaternion.Euler(0, 180, 30);
        var box = new GameObject("wheel").transform;
        box.position = new Vector3(1, 1, -5);
        box.gameObject.AddComponent<Renderer>();
        // The corners lie at plus or minus 0.5 around (1, 1, -5). Each y is flipped with
        // Screen.height, which puts the origin at the top left for the rect.
        float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
        foreach (float x in new[] { .5f, 1.5f })
            foreach (float y in new[] { .5f, 1.5f })
                foreach (float z in new[] { -5.5f, -4.5f })
                {
                    Vector3 p = cam.WorldToScreenPoint(new Vector3(x, y, z));
                    minX = Mathf.Min(minX, p.x);
                    maxX = Mathf.Max(maxX, p.x);
                    minY = Mathf.Min(minY, Screen.height - p.y);
                    maxY = Mathf.Max(maxY, Screen.height - p.y);
                }
        Rect rect = SteeringControl.getBoundingRect(box, cam);
        Assert.Equal(minX, rect.xMin, 2);
        Assert.Equal(minY, rect.yMin, 2);
        Assert.Equal(maxX, rect.xMax, 2);
        Assert.Equal(maxY, rect.yMax, 2);
    }
}
