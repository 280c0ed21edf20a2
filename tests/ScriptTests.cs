/*
 * Tests small behaviours one at a time on a freshly reset EngineHost. Each test builds its own
 * objects and steps frames by hand instead of using the Driver.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScriptTests
{
    static void Frames(int count)
    {
        // Each EngineHost.Frame call advances one frame, including Time.
        for (int i = 0; i < count; i++) EngineHost.Frame();
    }

    [Fact]
    public void ScrollUV1ScrollsItsTextureWithTime()
    {
        EngineHost.Reset();
        var water = new GameObject("water");
        var renderer = water.AddComponent<Renderer>();
        renderer.material = new Material("water");
        water.AddComponent<ScrollUV1>();
        Frames(60);
        // After 60 frames, both texture offsets equal half of Time.time.
        Assert.Equal(Time.time * .5f, renderer.material.mainTextureOffset.x, 4);
        Assert.Equal(Time.time * .5f, renderer.material.mainTextureOffset.y, 4);
    }

    [Fact]
    public void DestroyRemovesItsObjectSevenSecondsAfterStart()
    {
        EngineHost.Reset();
        new GameObject("smoke").AddComponent<destroy>();
        // Seven seconds at the host's frame rate: the object is still there 5 frames before that
        // and gone 5 frames after.
        Frames(60 * 7 - 5);
        Assert.NotNull(GameObject.Find("smoke"));
        Frames(10);
        Assert.Null(GameObject.Find("smoke"));
    }

    [Fact]
    public void TestShowsTheSelectedLevelAndMakesItsTerrain()
    {
        EngineHost.Reset();
        var loader = new GameObject("loader").AddComponent<test>();
        loader.levels = new[] { new GameObject("level0"), new GameObject("level1") };
        foreach (var level in loader.levels) level.SetActive(false);
        // MakeTemplate makes prefab-like templates; their copies are found under the "(Clone)"
        // suffix.
        loader.arrTerrainData = new[] { "terrain0", "terrain1" }.Select(n => EngineHost.MakeTemplate(() => new GameObject(n))).ToArray();
        // The static selectedLevel must be set before the first frame so the loader's start sees
        // it.
        menu.selectedLevel = 1;
        Frames(1);
        Assert.True(loader.levels[1].activeSelf);
        Assert.False(loader.levels[0].activeSelf);
        Assert.NotNull(GameObject.Find("terrain1(Clone)"));
        Assert.Null(GameObject.Find("terrain0(Clone)"));
    }

    [Fact]
    public void StoreWiresItsButtons()
    {
        EngineHost.Reset();
        var button = new GameObject("btnStoreRestore");
        button.AddComponent<Collider>();
        var observer = button.AddComponent<ObserverCollider>();
        new GameObject("store").AddComponent<Store>().allColliders = new[] { observer };
        Frames(1);
        foreach (string touch in new[] { "TouchDown", "TouchUp" })
        {
            // TouchDown and TouchUp are private delegates, read by reflection. Each must hold
            // exactly one handler, owned by the Store.
            var handler = (Delegate)typeof(ObserverCollider).GetField(touch, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(observer);
            Assert.IsType<Store>(handler.GetInvocationList().Single().Target);
        }
        Assert.True(EngineHost.Touch(button, true) && EngineHost.Touch(button, false));
    }
}
