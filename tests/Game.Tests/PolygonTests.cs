/*
 * Checks the depth logged for clicks in the polygon test scene, and the point-to-segment and
 * point-to-ray distances of Mathz.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class PolygonTests
{
    [Fact]
    public void ClicksLogTheDepthOfEachPolygonAndZeroOutside()
    {
        var logs = GameRun.Lines("-scene testPolygon",
            "mouse 150 50", "click 0", "wait 0.1", "key R", "wait 0.1", "click 0", "wait 0.1",
            "mouse 400 50", "click 0", "wait 0.1")
            .Where(l => l.StartsWith("log: ")).Select(l => float.Parse(l.Substring(5), CultureInfo.InvariantCulture)).ToList();

        Assert.Equal(3, logs.Count);
        Assert.True(logs[0] > 0 && logs[1] > 0);
        Assert.NotEqual(logs[0], logs[1]);
        Assert.Equal(0, logs[2]);
    }

    [Fact]
    public void DistanceFromLineMeasuresToTheSegmentNotTheLine()
    {
        Vector2 v = new Vector2(0, 0), w = new Vector2(10, 0);
        // For (-3, 4) the line through v and w is 4 away, but the nearest point of the segment is
        // v, 5 away; (13, -4) is likewise 5 from w.
        Assert.Equal(3, Mathz.DistanceFromLine(v, w, new Vector2(5, 3)), 4);
        Assert.Equal(5, Mathz.DistanceFromLine(v, w, new Vector2(-3, 4)), 4);
        Assert.Equal(5, Mathz.DistanceFromLine(v, w, new Vector2(13, -4)), 4);
        Assert.Equal(5, Mathz.DistanceFromLine(v, v, new Vector2(3, 4)), 4);
        // The expected 5 is the distance from (5, 4) to (2, 0), not the 4 to the x axis.
        Assert.Equal(5, Mathz.DistanceFromRay(v, new Vector2(2, 0), new Vector2(5, 4)), 4);
    }
}
