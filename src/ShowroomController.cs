using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShowroomController : SceneNavigator
{
    public static ShowroomController instance;

    /// <summary>
    /// Static so the scene that opens the showroom can set it before loading; it keeps its value
    /// across visits.
    /// </summary>
    public static int unitId = 1;

    [SerializeField]
    private Transform spawnPlace;

    [HideInInspector]
    public GameObject unit;

    protected override void Awake()
    {
        base.Awake();
        instance = this;

        // Sends the mission lifecycle messages to every component on this object in the same order
        // a mission uses, awake before start, so reused components start up here too.
        instance.gameObject.SendMessage("RoundAwake", SendMessageOptions.DontRequireReceiver);
        instance.gameObject.SendMessage("MissionAwake", SendMessageOptions.DontRequireReceiver);
    }

    protected override void Start()
    {
        base.Start();

        instance.gameObject.SendMessage("RoundStart", SendMessageOptions.DontRequireReceiver);

        unit = UnitsSettings.getUnit(unitId).spawn(spawnPlace);
    }

    public virtual void exit()
    {
        Singleton<SceneTransitionManager>.Instance.goToScene(2);
    }

    public override void GoBack()
    {
        exit();
    }
}
