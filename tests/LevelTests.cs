/*
 * Drives an ObstacleManager on its own and checks which obstacle difficulty appears as placement
 * goes on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void ObstaclesAreCasualFirstThenMiddleThenMiddleAndHardMixed()
    {
        var manager = new GameObject("ObstacleManager").AddComponent<ObstacleManager>();
        manager.Reset(true, false);
        var placedAt = new Dictionary<Obstacle, float>();
        for (int step = 1; step <= 120; step++)
        {
            manager.UpdateCustom(600f);
            // Each non-empty obstacle is logged once, at step × 10, so step 29 gives 290; the
            // checks leave out the bands from 290 to 310 and 590 to 610.
            foreach (var o in Object.FindObjectsOfType<Obstacle>().Where(o => o.mode != ModeObstacle.Empty && !placedAt.ContainsKey(o)))
                placedAt[o] = step * 10f;
        }
        Assert.All(placedAt.Where(p => p.Value < 290), p => Assert.Equal(ModeObstacle.Casual, p.Key.mode));
        Assert.All(placedAt.Where(p => p.Value > 310 && p.Value < 590), p => Assert.Equal(ModeObstacle.Midle, p.Key.mode));
        var late = placedAt.Where(p => p.Value > 610).Select(p => p.Key.mode).ToList();
        Assert.Contains(ModeObstacle.Hard, late);
        Assert.DoesNotContain(ModeObstacle.Casual, late);
    }
}
