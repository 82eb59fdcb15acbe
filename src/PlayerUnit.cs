/*
 * Asset describing one unit type: its stats, prefabs and shop data. Health and DPS grow by a
 * factor of 1.1 per level above 1, and a multiplayer attacker counts as one level higher. Each
 * spawn method instantiates a prefab and pushes a level to every IUnitLevelScalable inside it.
 * Multiplayer spawns also set network authority and, for the opponent, flag ISetEnemy components
 * before the level, because level setters read that flag. The IUnit region exposes the data used
 * in menus and the shop.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Player unit")]
public class PlayerUnit : ScriptableObject, IUnit {
    [SerializeField] private int unitId;
    [SerializeField] private ProInt unitPrice;
    [SerializeField] private Sprite card;
    [SerializeField] private string unitName;
    [SerializeField] private UnityRarity unitRarity;
    [SerializeField] private int reward;
    [SerializeField] private int baseCapacity;
    [SerializeField] private int maxHealth;
    [SerializeField] private int damagePerSecond;
    [SerializeField] private GameObject unitPrefab;
    [SerializeField] private GameObject multiplayerUnitPrefab;
    [SerializeField] private GameObject AIPrefab;
    [SerializeField] private GameObject EnemyPrefab;
    [SerializeField] private GameObject clonePrefab;
    [SerializeField] private GameObject multiplayerClonePrefab;
    [SerializeField] private bool AIAttackerCompatible;
    [SerializeField] private bool AIDefenderCompatible;
    [SerializeField] private bool overflightUnit;
    [Header("Outgame:")]
    [SerializeField] private string description;
    [SerializeField] private GameObject uIPreview;
    [SerializeField] private float previewScale;
    [SerializeField] private float previewYOffset;
    [SerializeField] private AudioClip baseDeployAudio;
    [SerializeField] private List<UnitStat> stats;
    [SerializeField] private Sprite priceIcon;
    [SerializeField] private Sprite healthIcon;
    [SerializeField] private float height = 1.5f;
    [SerializeField] private bool released = true;

    public int UnitReward {
        get {
            return reward;
        }
    }

    public float Height {
        get {
            return height;
        }
    }

    /// <summary>
    /// The result is truncated to int. Example: maxHealth 100 at level 3 gives about 121; as a
    /// multiplayer attacker it counts as level 4, 133.
    /// </summary>
    public int getHealth(int level = 1, bool isMultiplayerAttacker = false) {
        if (isMultiplayerAttacker) {
            level++;
        }
        return (int)(maxHealth * Mathf.Pow(1.1f, level-1));
    }

    /// <summary>
    /// The IUnit path never applies the attacker bonus.
    /// </summary>
    float IUnit.getDamagePerSecond(int level) {
        return getDPS(level);
    }

    /// <summary>
    /// Same formula as getHealth: damagePerSecond 10 at level 2 gives 11.
    /// </summary>
    public int getDPS(int level = 1, bool isMultiplayerAttacker = false) {
        if (isMultiplayerAttacker) {
            level++;
        }
        return (int)(damagePerSecond * Mathf.Pow(1.1f, level-1));
    }

    public bool hasMPAI() {
        return AIPrefab != null;
    }

    public virtual GameObject spawn(Transform spawnPlace) {
        GameObject spawned = Instantiate<GameObject>(unitPrefab);
        spawned.transform.position = spawnPlace.position;
        // Uses the level the player has stored for this unit, not a passed-in value.
        SetUnitLevel(spawned, Singleton<UserProgressManager>.Instance.getUnitLevel(unitId));
        return spawned;
    }

    public virtual GameObject SpawnEnemy(Transform spawnPlace, int level) {
        GameObject spawned = Instantiate(EnemyPrefab);
        // Enemies appear height units above spawnPlace and take its rotation.
        spawned.transform.position = new Vector3(spawnPlace.position.x, spawnPlace.position.y + height);
        spawned.transform.rotation = spawnPlace.rotation;
        SetUnitLevel(spawned, level);
        return spawned;
    }

    public virtual GameObject SpawnAI(Vector3 spawnPlace, int level) {
        Debug.Log("SpawnAI, unit: " + UnitId);
        GameObject spawned = Instantiate(AIPrefab);
        // spawnPlace is a Vector3 passed by value, so raising y changes only this local copy.
        spawnPlace.y += height;
        spawned.transform.position = spawnPlace;
        SetUnitLevel(spawned, level);
        return spawned;
    }

    public GameObject MultiplayerSpawn(Transform spawnPlace, bool isEnemy, bool host) {
        GameObject spawned = Instantiate(multiplayerUnitPrefab);
        spawned.transform.position = spawnPlace.position;
        // Names the object by the side it belongs to: the host's unit is "Player 1".
        spawned.name = "Player " + (host ? "1" : "2");
        // Local authority goes to the machine whose host status matches the host argument; the
        // host spawning its own unit gets true.
        SetUnitObjectLocalAuthority(spawned, host == ConnectionController.getInstance().isHost());
        if (isEnemy) {
            // This runs before SetUnitLevel so components such as CloneShootingManager read the
            // right isEnemy when picking the attacker bonus.
            SetUnitAsEnemy(spawned);
            // The opponent's unit takes the co-player's level for this unit id.
            SetUnitLevel(spawned, ConnectionController.getInstance().getCoplayer().getUnitLevel(unitId));
        } else {
            SetUnitLevel(spawned, Singleton<UserProgressManager>.Instance.getUnitLevel(unitId));
        }
        return spawned;
    }

    public GameObject MultiplayerSpawnClone(Vector3 spawnPlace, bool isEnemy) {
        GameObject spawned = Instantiate(multiplayerClonePrefab);
        spawned.transform.position = spawnPlace;
        SetUnitObjectLocalAuthority(spawned, isEnemy);
        if (isEnemy) {
            SetUnitAsEnemy(spawned);
            SetUnitLevel(spawned, ConnectionController.getInstance().getCoplayer().getUnitLevel(unitId));
        } else {
            SetUnitLevel(spawned, Singleton<UserProgressManager>.Instance.getUnitLevel(unitId));
        }
        return spawned;
    }

    void SetUnitObjectLocalAuthority(GameObject obj, bool localAuthority) {
        // Inactive children are left out here, unlike in the enemy and level passes.
        mNetworkBehaviour[] networkBehaviours = obj.GetComponentsInChildren<mNetworkBehaviour>();
        foreach(mNetworkBehaviour behaviour in networkBehaviours) {
            behaviour.setLocalAuthority(localAuthority);
        }
    }

    void SetUnitAsEnemy(GameObject obj) {
        ISetEnemy[] enemies = obj.GetComponentsInChildren<ISetEnemy>(true);
        for(int i = 0; i < enemies.Length; i++) {
            enemies[i].SetAsEnemy();
        }
    }

    void SetUnitLevel(GameObject obj, int level) {
        // Levels below 1 become 1, so 1.1^(level-1) is at least 1 and level-indexed lookups such
        // as lvlSprites[level-1] stay in range.
        if(level < 1) {
            level = 1;
        }
        IUnitLevelScalable[] levelSetters = obj.GetComponentsInChildren<IUnitLevelScalable>(true);
        for (int i = 0; i < levelSetters.Length; i++) {
            levelSetters[i].setLevel(level);
        }
    }

    public virtual GameObject spawnClone(Vector3 spawnPlace) {
        GameObject spawned = Instantiate(clonePrefab);
        spawned.transform.position = spawnPlace;
        SetUnitLevel(spawned, Singleton<UserProgressManager>.Instance.getUnitLevel(unitId));
        return spawned;
    }

    public int UnitId {
        get {
            return unitId;
        }
        set {
            unitId = value;
        }
    }

    public Sprite Card {
        get {
            return card;
        }

        set {
            card = value;
        }
    }

    public string UnitName {
        get {
            return unitName;
        }

        set {
            unitName = value;
        }
    }

    public GameObject UIPreview {
        get {
            return uIPreview;
        }
    }

    public float PreviewScale {
        get {
            return previewScale;
        }
    }

    public bool AICompatible(bool attacker) {
        if (attacker) {
            return AIAttackerCompatible;
        }
        return AIDefenderCompatible;
    }

    public float PreviewYOffset {
        get {
            return previewYOffset;
        }
    }

    public bool OverflightUnit {
        get {
            return overflightUnit;
        }
    }

    #region IUnit
    public Sprite getIUnitIcon() {
        return card;
    }

    public string getIUnitName() {
        return unitName;
    }

    public int getIUnitBaseCapacity() {
        return baseCapacity;
    }

    public string getIUnitDescription() {
        return description;
    }

    public int getIUnitId() {
        return UnitId;
    }

    public int getIUnitBluePrice() {
        // In the scene at build index 4 the price reads as 0.
        if(MainSceneManager.getCurrentBuildIndex() == 4) {
            return 0;
        }
        return unitPrice.getValue();
    }

    public UnityRarity getUnitRarity() {
        return unitRarity;
    }

    /// <summary>
    /// Builds a display list from a copy, so the asset's stats list is left unchanged.
    /// Level-scalable entries get 1.1^(level-1) times their amount and a tenth of that as the fifth
    /// argument; an amount of 50 at level 2 gives 55 and 5. Price is then inserted first and, when
    /// healthIcon is set, health second.
    /// </summary>
    public List<UnitStat> getUnitStats(int level = 1) {
        List<UnitStat> list = new List<UnitStat>(stats);
        for (int i = 0; i < list.Count; i++) {
            if (list[i].LevelScalable) {
                list[i] = new UnitStat(list[i].StatName, list[i].StatIcon, (int)(list[i].Amount * Mathf.Pow(1.1f, level - 1)), list[i].LevelScalable, (int)(list[i].Amount * Mathf.Pow(1.1f, level - 1) * 0.1f), true);
            }
        }
        list.Insert(0, new UnitStat("price", priceIcon, unitPrice.getValue(), false,0,false));
        if (healthIcon != null) {
            list.Insert(1, new UnitStat("health", healthIcon, getHealth(level), true, (int)(getHealth(level) * 0.1f), true));
        }
        return list;
    }

    public AudioClip getBaseDeployAudio() {
        return baseDeployAudio;
    }
    public int getIUnitLevel() {
        // Reads the player's stored level for this unit id from progress data.
        return Singleton<UserProgressManager>.Instance.getUnitLevel(UnitId);
    }

    public bool getIUnitReleased() {
        return released;
    }
    #endregion
}
