/*
 * Drives a run frame by frame. UpdateCustom is called from outside rather than by Unity's Update,
 * and it advances the travelled distance by speed. It then reports that distance as a whole-number
 * score and hands the same speed to the tunnel and obstacle managers.
 */
using UnityEngine;
using System;

//Класс отвечающий за игровой процесс (Сложность, скорость)
public class Level : MonoBehaviour {
    [SerializeField]
    Tunel tunels;

    [SerializeField]
    ObstacleManager obstacleManager;

    public float sum_distance;


    [SerializeField]
    float _speed = 15;

    public float speed {
        get {
            return _speed;
        }
        set {
            _speed = value;
        }
    }

    public event Action<int> onEventScore;

    public float CalculateDistanceBonusRevert() {
        return obstacleManager.CalculateDistanceBonusRevert();
    }

    public void StartCustom() {
        tunels.StartCustom();
        obstacleManager.StartCustom();
    }

    public void Reset(bool flagIsObstacleInLevel = false, bool isTutorialCircleGenerate = false) {
        obstacleManager.Reset(flagIsObstacleInLevel, isTutorialCircleGenerate);
        sum_distance = 0;
    }

    //Логика перемещения по уровню
    public void UpdateCustom() {
        // At speed 15 and a 0.02 s frame the distance grows by 0.3; the score event gets the
        // floor, so 12.9 reports 12.
        sum_distance += speed * Time.deltaTime;
        if (onEventScore != null) {
            onEventScore(Mathf.FloorToInt(sum_distance));
        }

        tunels.UpdateCustom(speed);

        obstacleManager.UpdateCustom(speed);
    }
}
