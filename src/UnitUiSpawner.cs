/*
 * Creates the control UI for a non-enemy unit at Start, adds it to BaseUiManager and binds it to
 * this unit. SetAsEnemy must run before Start to skip this.
 */
using UnityEngine;

public class UnitUiSpawner : mNetworkBehaviour, ISetEnemy {

	[SerializeField] GameObject uiPrefab;
    bool enemy;

	UnitUIManager unitUIManager;

	void Start () {
		
        if (!enemy)
        {
            GameObject ui = Instantiate(uiPrefab);
            RectTransform rt = ui.GetComponent<RectTransform>();
            BaseUiManager.instance.addUnitControlUI(rt);

            unitUIManager = ui.GetComponent<UnitUIManager>();
            unitUIManager.setPlayerObject(gameObject);
        }
	}

	public void ActivateShootUI(bool b)
	{
        // Enemy units never get a UI, so the call is skipped for them.
        if (hasAuthority() && !enemy)
        {
            unitUIManager.ActivateShootUI(b);
        }
	}

    public void SetAsEnemy()
    {
        enemy = true;
    }
}
