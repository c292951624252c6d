using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void FrameRateIsLimitedOnAwake()
    {
        var fps = new GameObject("FPS");
        fps.AddComponent<LimitFramerate>();
        fps.SendMessage("Awake");
        Assert.Equal(60, Application.targetFrameRate);
    }
}
