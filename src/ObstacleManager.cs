using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills the pipe below the player with obstacles and the gaps between them, a run's coins or tutorial
/// circles in the gaps, and moves them up with the level. Each item stands below its origin.
/// </summary>
public class ObstacleManager : MonoBehaviour {
    private const float TOP = 40f;
    private const float BOTTOM = -100f;
    // The first gap of a run reaches this far down, so the player starts in free space.
    private const float START_GAP_BOTTOM = -60f;
    private const float GAP_MIN = 25f;
    private const float GAP_MAX = 40f;
    // Coins and circles stay this far inside the pipe's walls (x and z within -5..5).
    private const float PICKUP_AREA = 3.5f;
    // Coin patterns reach this far below their origin; they sit in the lower half of a gap.
    private const float COIN_PATTERN_LENGTH = 10f;
    //Дистанция смены сложности
    private const float DISTANCE_MIDLE = 300f;
    private const float DISTANCE_HARD = 600f;

    private List<Obstacle> items = new List<Obstacle>();
    private bool flagIsObstacleInLevel;
    private bool isTutorialCircleGenerate;
    private float distance;

    public void StartCustom() {
        Reset(false, false);
    }

    public void Reset(bool flagIsObstacleInLevel, bool isTutorialCircleGenerate) {
        foreach (Obstacle item in items) {
            Destroy(item.gameObject);
        }
        items.Clear();
        distance = 0;
        this.flagIsObstacleInLevel = flagIsObstacleInLevel;
        this.isTutorialCircleGenerate = isTutorialCircleGenerate;
        AddGap(TOP, TOP - START_GAP_BOTTOM);
        Fill();
    }

    /// <summary>
    /// Running backwards (negative speed) only moves what is there.
    /// </summary>
    public void UpdateCustom(float speed) {
        float delta = speed * Time.deltaTime;
        distance += delta;
        foreach (Obstacle item in items) {
            item.transform.localPosition += Vector3.up * delta;
        }
        if (speed <= 0) {
            return;
        }
        while (items.Count > 0 && items[0].transform.localPosition.y - items[0].height > TOP) {
            Destroy(items[0].gameObject);
            items.RemoveAt(0);
        }
        Fill();
    }

    void Fill() {
        Obstacle last = items[items.Count - 1];
        float bottom = last.transform.localPosition.y - last.height;
        while (bottom > BOTTOM) {
            if (flagIsObstacleInLevel && last.mode == ModeObstacle.Empty) {
                last = Place(Singleton<ItemManager>.Instance.GetObstacle(GetModeByDistance()), bottom);
            } else {
                last = AddGap(bottom, Random.Range(GAP_MIN, GAP_MAX));
            }
            bottom = last.transform.localPosition.y - last.height;
        }
    }

    //Сложность по пройденной дистанции: сначала простые, потом средние, потом вперемешку со сложными
    public ModeObstacle GetModeByDistance() {
        if (distance < DISTANCE_MIDLE) {
            return ModeObstacle.Casual;
        }
        if (distance < DISTANCE_HARD) {
            return ModeObstacle.Midle;
        }
        return Random.Range(0, 2) == 0 ? ModeObstacle.Midle : ModeObstacle.Hard;
    }

    Obstacle AddGap(float top, float height) {
        Obstacle gap = Place(Singleton<ItemManager>.Instance.GetObstacle(ModeObstacle.Empty, height), top);
        GameObject pickup;
        if (isTutorialCircleGenerate) {
            pickup = Singleton<ItemManager>.Instance.GetTutorialCircle();
            pickup.transform.SetParent(gap.transform, false);
            pickup.transform.localPosition = new Vector3(0, -height / 2, 0);
        } else if (flagIsObstacleInLevel) {
            pickup = Singleton<ItemManager>.Instance.GetBonus();
            pickup.transform.SetParent(gap.transform, false);
            pickup.transform.localPosition = new Vector3(Random.Range(-PICKUP_AREA, PICKUP_AREA), -Random.Range(height / 2, height - COIN_PATTERN_LENGTH), Random.Range(-PICKUP_AREA, PICKUP_AREA));
        }
        return gap;
    }

    Obstacle Place(Obstacle item, float top) {
        item.transform.SetParent(transform, false);
        item.transform.localPosition = new Vector3(0, top, 0);
        items.Add(item);
        return item;
    }

    /// <summary>
    /// Half the height of the lowest item still reaching above the player (y 0): the gap passed
    /// before the obstacle that was hit, so the revert puts the player midway through it.
    /// </summary>
    public float CalculateDistanceBonusRevert() {
        Obstacle nearest = null;
        foreach (Obstacle item in items) {
            if (item.transform.localPosition.y > 0) {
                nearest = item;
            }
        }
        return nearest == null ? 0 : nearest.height / 2;
    }
}
