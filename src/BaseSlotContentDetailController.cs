using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Detail panel for one unit or equipment with its stats and a deploy button that is refused when
/// capacity is short.
/// </summary>
public class BaseSlotContentDetailController : MonoBehaviour
{
    [SerializeField]
    private Text header;
    [SerializeField]
    private Text level;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text basepoints;
    [SerializeField]
    private Button deployButton;
    [SerializeField]
    private UnitDetailStatCardController statTemplate;
    [SerializeField]
    private RarityIndicator rarityIndicator;

    private List<UnitDetailStatCardController> stats = new List<UnitDetailStatCardController>();

    private Action<IUnit> onDeploy;
    private IUnit content;

    /// <summary>
    /// Computed in setBasePoints on every show; deploy reads it to block placement.
    /// </summary>
    private bool locked = false;

    /// <summary>
    /// open the detail view for the content
    /// </summary>
    /// <param name="content"></param>
    /// <param name="onDeploy">action that is fired when deploy button is clicked, basically transferring the content back to the base edit ui</param>
    public void show(IUnit content, Action<IUnit> onDeploy)
    {
        gameObject.SetActive(true);

        this.content = content;
        this.onDeploy = onDeploy;

        rarityIndicator.setRarity(content.getUnitRarity());
        header.text = content.getIUnitName();
        image.sprite = content.getIUnitIcon();

        setBasePoints(content);
        setStats(content);
        
        level.text = "level " + Singleton<UserProgressManager>.Instance.getUnitLevel(content.getIUnitId());

        Singleton<GlobalCallbacksManager>.Instance.baseSlotContentDetailShown(deployButton.gameObject);
    }

    /// <summary>
    /// configures the basepoint value of the content proportionally to the basepoints limit that is left
    /// </summary>
    /// <param name="content"></param>
    private void setBasePoints(IUnit content)
    {
        basepoints.text = "" + content.getIUnitBaseCapacity();

        this.locked = Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBaseLayout().getCapacity() - BaseDetailNavigator.instance.getBasePointsDeployed()
            < content.getIUnitBaseCapacity();

        basepoints.color = locked ? Color.red : Color.white;

        // The value text must carry a SoftShadow component; the shadow is hidden while locked.
        basepoints.gameObject.GetComponent<SoftShadow>().enabled = !locked;
    }

    /// <summary>
    /// instanties the stat cards for the content
    /// </summary>
    /// <param name="content"></param>
    private void setStats(IUnit content)
    {
        // Old stat cards are destroyed before new ones are built, so repeated shows do not pile up
        // cards.
        foreach (UnitDetailStatCardController stat in stats)
        {
            Destroy(stat.gameObject);
        }

        stats = new List<UnitDetailStatCardController>();

        foreach (UnitStat baseStat in content.getUnitStats(Singleton<UserProgressManager>.Instance.getUnitLevel(content.getIUnitId())))
        {
            // only show stats meant for the base edit
            if(!baseStat.ShowInBaseEdit)
            {
                continue;
            }

            stats.Add(statTemplate.initialise(baseStat));
        }
    }

    /// <summary>
    /// calls the action that transfers the content back from the detail to the edit ui
    /// </summary>
    public void deploy()
    {
        // Blocked deploys give sound and a toast but leave the panel open.
        if(locked)
        {
            Singleton<mSfxManager>.Instance.playClip(mSfxClip.ERROR, 0.2f);
            ToastMessageManager.showMessage("not enough base capacity!", null, 0);

            return;
        }

        onDeploy(content);
        Singleton<GlobalCallbacksManager>.Instance.baseSlotContentDeployed(content);
    }

    /// <summary>
    /// hide the detail ;/
    /// </summary>
    public void hide()
    {
        gameObject.SetActive(false);
    }

    public bool isHidden()
    {
        return !gameObject.activeInHierarchy;
    }
}
