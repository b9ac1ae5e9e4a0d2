/*
 * Checks two engine pieces on their own, outside the host: the seconds-to-text formatter, and a
 * Testbar component that is driven frame by frame with PlayerLoop.Step.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineTests
{
    [Fact]
    public void SecToStringShowsTheTwoLargestUnits()
    {
        Assert.Equal("0S", Numbers.SecToString(0));
        Assert.Equal("59S", Numbers.SecToString(59));
        Assert.Equal("1M 30S", Numbers.SecToString(90));
        // Exactly 120 seconds leaves no seconds, so only the minutes part is expected, with its
        // trailing space kept.
        Assert.Equal("2M ", Numbers.SecToString(120));
        Assert.Equal("1H 1M", Numbers.SecToString(3660));
        Assert.Equal("1H ", Numbers.SecToString(3600));
        // 90061 is 86400 + 3600 + 60 + 1, that is 1 day, 1 hour, 1 minute and 1 second; only the
        // two largest units show.
        Assert.Equal("1D 1H", Numbers.SecToString(90061));
    }

    [Fact]
    public void TestbarCountsDownShowingSecondsLeftAndPercentElapsed()
    {
        GameObject go = new GameObject("Testbar");
        Testbar bar = go.AddComponent<Testbar>();
        bar.totalTime = 60;
        bar.currTime = 60;
        bar.secs = go.AddComponent<Text>();
        bar.barText = new GameObject("Percent").AddComponent<Text>();
        // Forty-five one-second steps from 60 leave 15 seconds, and 45 of 60 elapsed is 75
        // percent.
        for (int i = 0; i < 45; i++)
            PlayerLoop.Step(1);
        Assert.Equal("15S", bar.secs.text);
        Assert.Equal("75", bar.barText.text);
        Object.DestroyImmediate(go);
    }
}
