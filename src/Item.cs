using UnityEngine;

//Базовая структура объектов препядствий
public class Item : MonoBehaviour {
    public virtual void Show() { }
    public virtual void Hide() { }
}
