/*
 * Loads obstacle, bonus, money, fog and tunnel prefabs from Resources in Awake and spawns copies
 * on request. Each obstacle prefab is instantiated once as an inactive template under this object
 * and sorted into a casual, middle or hard list by its name. GetObstacle(mode, height) and
 * CreateItem clone those templates and activate the clones. Awake must run before any getter,
 * since they all read arrays filled there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//Кусок кода отвечающий за генерацию предметов по длине трубы
public class ItemManager : Singleton<ItemManager> {
    GameObject[] obstacles_prefab;
    GameObject[] bones_prefab;
    GameObject[] money_prefab;
    /// <summary>
    /// Public, but Awake replaces whatever the Inspector assigned with the contents of the Fog
    /// resources folder.
    /// </summary>
    public GameObject[] fog_prefab;
    /// <summary>
    /// All three lists are recreated in CreateObstaclesPalette, so Inspector contents are
    /// discarded; they hold inactive templates, not live obstacles.
    /// </summary>
    public List<Obstacle> obstacles_casual;
    public List<Obstacle> obstacles_midle;
    public List<Obstacle> obstacles_hard;
    public GameObject tutorialCircle;

    /// <summary>
    /// Indexed as [mode 0..2][template position in that mode's list]; each inner list starts empty.
    /// </summary>
    List<List<List<Obstacle>>> poolItem;
    List<List<List<Obstacle>>> useItems;

    GameObject tunel;

    //Пути загрузки ассетов
    const string PATH_RESOURCE_OBSTACLE = "Obstacle";
    const string PATH_RESOURCE_OBSTACLE_MINECRAFT = "obstaclemine";
    const string PATH_RESOURCE_BONUS = "Bonus";
    const string PATH_RESOURCE_MONEY = "MoneyStack";
    const string PATH_RESOURCE_TUNEL = "level_tunel";
    const string PATH_RESOURCE_TUNEL_MINECRAFT = "level_tunel_minecraft";
    const string PATH_RESOURCE_FOG = "Fog";

    //Режимы препядствий
    const string MODE_CASAUL = "mode_casual";
    const string MODE_MIDLE = "mode_midle";
    const string MODE_HARD = "mode_hard";

    const string PrefabGUI = "PrefabGUI/TextPopup";

    const string PrefabGUI_minecraft = "PrefabGUI/TextPopupMineCraft";

    const string prefabTutorialCircle = "Tutorial/circle";


    List<string> listObstacle;
    List<ModeObstacle> listObstacleMode;

    List<string> listBonus;

    List<string> listMoney;

    List<string> listFog;

    void Awake() {
        //Load palette
        InitObstaclesPalette();
        InitPrefabTunel();
    }

    //Regions: загрузка префабов с препядствиями
    #region INIT

    void InitObstaclesPalette() {
        LoadObstaclesPrefab();
        LoadBonusPrefab();
        LoadMoneyPrefab();
        LoadFogPrefab();
        CreateObstaclesPalette();
    }

    /// <summary>
    /// Loads the prefab on each call and returns a new instance that the caller owns.
    /// </summary>
    public GameObject GetTutorialCircle() {
        return Instantiate<GameObject>(Resources.Load<GameObject>(prefabTutorialCircle));
    }

    void LoadObstaclesPrefab() {
        obstacles_prefab = Resources.LoadAll<GameObject>(PATH_RESOURCE_OBSTACLE_MINECRAFT);
    }

    void LoadBonusPrefab() {
        bones_prefab = Resources.LoadAll<GameObject>(PATH_RESOURCE_BONUS);
    }

    void LoadMoneyPrefab() {
        money_prefab = Resources.LoadAll<GameObject>(PATH_RESOURCE_MONEY);
    }

    void LoadFogPrefab() {
        fog_prefab = Resources.LoadAll<GameObject>(PATH_RESOURCE_FOG);
    }

    public GameObject GetGUIPrefabTextPopup() {
        return Instantiate<GameObject>(Resources.Load<GameObject>(PrefabGUI_minecraft));
    }

    void CreateObstaclesPalette() {
        //Create entity for any obstacle
        obstacles_casual = new List<Obstacle>();
        obstacles_midle = new List<Obstacle>();
        obstacles_hard = new List<Obstacle>();
        useItems = new List<List<List<Obstacle>>>();
        poolItem = new List<List<List<Obstacle>>>();
        // One bucket per difficulty index 0, 1 and 2, created before the loop appends into them.
        for (int i = 0; i < 3; i++) {
            useItems.Add(new List<List<Obstacle>>());
            poolItem.Add(new List<List<Obstacle>>());
        }

        for (int i = 0; i < obstacles_prefab.Length; i++) {
            // Unity names the instance after the prefab plus "(Clone)". A name containing
            // mode_casual gives 0 and mode_midle gives 1. Any other name falls to hard (2),
            // including a name with neither, e.g. "rock_mode_midle(Clone)" gives 1.
            GameObject tempObstacle = Instantiate(obstacles_prefab[i]);
            //Define mode obstacles
            int temp_mode = tempObstacle.name.Contains(MODE_CASAUL) ? 0 :
                  tempObstacle.name.Contains(MODE_MIDLE) ? 1 : 2;

            //Hide Entity
            Obstacle temp = tempObstacle.AddComponent<Obstacle>().Init(temp_mode);
            // Templates stay hidden under the manager; clones copy the inactive state, which is
            // why the getters call SetActive(true).
            tempObstacle.transform.SetParent(transform);
            tempObstacle.gameObject.SetActive(false);

            // Each template adds one empty in-use list and one empty pool list to its mode bucket,
            // so useItems[m][k] and poolItem[m][k] pair with the k-th template of that mode.
            if (temp_mode == (int)ModeObstacle.Casual) {
                obstacles_casual.Add(temp);
                useItems[0].Add(new List<Obstacle>());
                poolItem[0].Add(new List<Obstacle>());

            } else if (temp_mode == (int)ModeObstacle.Midle) {
                obstacles_midle.Add(temp);
                useItems[1].Add(new List<Obstacle>());
                poolItem[1].Add(new List<Obstacle>());
            } else {
                obstacles_hard.Add(temp);
                useItems[2].Add(new List<Obstacle>());
                poolItem[2].Add(new List<Obstacle>());
            }
        }

    }

    void InitPrefabTunel() {
        tunel = Resources.Load<GameObject>(PATH_RESOURCE_TUNEL_MINECRAFT);
    }
    #endregion

    //Генерация препядствий
    #region OBSTACLE

    public GameObject GetObstacle() {
        // With no obstacle prefabs loaded, an empty new GameObject is returned instead of indexing
        // an empty array.
        if (obstacles_prefab.Length <= 0) return new GameObject();
        // This clones a raw prefab, not a template, so the copy gets no Obstacle component here.
        return Instantiate(obstacles_prefab[Random.Range(0, obstacles_prefab.Length)]);
    }

    public GameObject GetFog() {
        return Instantiate(fog_prefab[Random.Range(0, fog_prefab.Length)]);
    }

    public GameObject GetBonus() {
        if (bones_prefab.Length <= 0) return new GameObject();
        GameObject bonus = Instantiate(bones_prefab[Random.Range(0, bones_prefab.Length)]);
        int index = 0;
        int currentValue = 1;
        // Each child of the chosen bonus prefab receives a copy of money_prefab[0] and a CashBonus
        // of value 1. A bonus prefab without children is returned bare.
        for (int i = 0; i < bonus.transform.childCount; i++) {
            Transform currentBonus = bonus.transform.GetChild(i);
            GameObject money = Instantiate(money_prefab[index]);
            money.transform.SetParent(currentBonus);

            // SetParent keeps the world position, so the local position is zeroed to centre the
            // money on the child.
            money.transform.localPosition = Vector3.zero;

            currentBonus.gameObject.AddComponent<CashBonus>().value = currentValue;
        }
        return bonus;
    }

    /// <summary>
    /// Clones the template at index in the mode's list, so index must lie inside that list. Empty
    /// builds a fresh object carrying height, and any other mode value gives an "Empty Error"
    /// object without it.
    /// </summary>
    Obstacle CreateItem(ModeObstacle mode_obstacle, int index, float height) {
        Obstacle obstacle = null;
        if (mode_obstacle == ModeObstacle.Casual) {
            obstacle = Instantiate(obstacles_casual[index]);
        } else if (mode_obstacle == ModeObstacle.Midle) {
            obstacle = Instantiate(obstacles_midle[index]);
        } else if (mode_obstacle == ModeObstacle.Hard) {
            obstacle = Instantiate(obstacles_hard[index]);
        } else if (mode_obstacle == ModeObstacle.Empty) {
            obstacle = new GameObject("Empty").AddComponent<Obstacle>().Init((int)ModeObstacle.Empty, height);
        } else {
            obstacle = new GameObject("Empty Error").AddComponent<Obstacle>().Init((int)ModeObstacle.Empty);
        }
        obstacle.gameObject.SetActive(true);
        return obstacle;
    }

    public Obstacle ShowItem() {
        Obstacle obstacle = null;

        return obstacle;
    }
    //Search item on pool
    Obstacle SearchUnUseItem(int mode, int index) {
        //Search object no use
        var obstacle = poolItem[mode][index].Except(useItems[mode][index]).FirstOrDefault();
        return obstacle;
    }

    //GetObstacle
    public Obstacle GetObstacle(ModeObstacle mode_obstacle, float height = 0) {
        // Picks a random template of the mode and clones it. For example, with 4 casual templates
        // Random.Range(0, 4) gives 0..3, so that mode needs at least one template. height is only
        // used for Empty.
        Obstacle obstacle = null;
        if (mode_obstacle == ModeObstacle.Casual) {

            obstacle = Instantiate(obstacles_casual[Random.Range(0, obstacles_casual.Count)]);
        } else if (mode_obstacle == ModeObstacle.Midle) {

            obstacle = Instantiate(obstacles_midle[Random.Range(0, obstacles_midle.Count)]);
        } else if (mode_obstacle == ModeObstacle.Hard) {

            obstacle = Instantiate(obstacles_hard[Random.Range(0, obstacles_hard.Count)]);
        } else if (mode_obstacle == ModeObstacle.Empty) {
            obstacle = new GameObject("Empty").AddComponent<Obstacle>().Init((int)ModeObstacle.Empty, height);
        } else {
            obstacle = new GameObject("Empty Error").AddComponent<Obstacle>().Init((int)ModeObstacle.Empty);
        }
        obstacle.gameObject.SetActive(true);

        return obstacle;
    }

    #endregion

    public GameObject GetTunel() {

        return Instantiate(tunel);
    }

    public int Count {
        // Counts the outer mode buckets, which is 3 after Awake, not the number of obstacles.
        get { return useItems.Count; }
    }
}
