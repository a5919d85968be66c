using UnityEngine;

//Препятствие или пустой промежуток трубы заданной высоты
public class Obstacle : Item {
    public ModeObstacle mode;
    public float height;

    public Obstacle Init(int mode, float height = 0) {
        this.mode = (ModeObstacle)mode;
        this.height = height;
        return this;
    }
}
