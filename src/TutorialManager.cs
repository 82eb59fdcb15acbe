/*
 * Persistent tutorial controller that derives the stored tutorial stage, activates the matching
 * TutorialStage and forces attention onto one UI element. init loads progress, which can jump the
 * stage forward based on what the player has already done. StartForce moves the element to the
 * tutorial layer, narrows every registered raycaster to tutorialLayerMask, can disable given
 * components after a delay and shows the arrow. Release undoes all of this, and every new force
 * begins with a Release.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	private static TutorialManager instance;

	[SerializeField]
	private bool tutorialON = true;

	[SerializeField]
	private LayerMask uiLayerMask;
	[SerializeField]
	private LayerMask tutorialLayerMask = ~0;

	[SerializeField]
	private GameLayers cachedTutorialLayer;

	[SerializeField]
	private TutorialStage[] tutorialStages;
	static int LAST_SINGLE_TUTORIAL_STAGE = 2;

	private readonly List<GraphicRaycasterExt> raycasters = new List<GraphicRaycasterExt>();

	private int cachedForcedLayer;
	private GameObject forcedGameObject;
	private MonoBehaviour[] blockedComponents;

	private bool inited;

    private static bool tutorialLoadedOnce = false;

    public bool IsBlocking { get { return forcedGameObject != null; } }

	/// <summary>
	/// When no manager exists, instantiates the tutorial prefab, whose Awake fills instance.
	/// </summary>
	public static TutorialManager Instance {
		get {
			if (instance == null) {
				GameObject.Instantiate(Resources.Load<GameObject>("prefabs/Tutorial"));
			}

			return instance;
		}
	}

	public void init()
	{
		inited = true;
		LoadProgress();
	}

	void Awake()
	{
		// The first manager keeps the slot, and only the first Awake across scene loads marks its
		// object DontDestroyOnLoad.
		if (instance == null)
			instance = this;
        
        if (tutorialLoadedOnce)
        {
        	return;
        }

        tutorialLoadedOnce = true;
        DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		GetComponent<Canvas>().sortingLayerName = "UI2";
	}
		
	private void LoadProgress()
	{
		int tutorialStage = Singleton<UserProgressManager>.Instance.TutorialStage;

		// If the tutorial is off or the stage is past the stage count, UpdateStage ends it at
		// once.
		if (!tutorialON || tutorialStage > tutorialStages.Length)
		{
			UpdateStage();
			return;			
		}

		PersistedValue preUpdateTestValue = new PersistedValue(PersistedKey.PRE_UPDATE_TUTORIAL_VERSION, 0);

		// preferences are reset with new update, yet campaign mission progress isn't
		if (tutorialStage <= 0 && preUpdateTestValue.getValue() == 0)
		{
			// Once the flag is set to 1, this Prolog check is skipped on later loads.
			if (Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Prolog))
				tutorialStage = 3; // completed Prolog
			else
				preUpdateTestValue.setValue(1);
		}


		// These checks run in order on the updated value, so one load can skip several stages: a
		// stored 0 with Prolog done becomes 3, then 4 if something is equipped, then 5 with a
		// positive rating.
		if (tutorialStage <= 0 && Singleton<UserProgressManager>.Instance.getUnitLevel(1) > 1)
			tutorialStage = 1; // If upgraded Attack, then skip first tutorial

		if (tutorialStage == 1 && Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Assault))
			tutorialStage = 2; // completed assault

		if (tutorialStage == 2 && Singleton<UserProgressManager>.Instance.hasUpgradedUnitsMoreThan(1))
			tutorialStage = 3;

		if (tutorialStage == 3 && Singleton<UserProgressManager>.Instance.getBaseProgress().hasEquippedSomething())
			tutorialStage = 4;

		if (tutorialStage == 4 && Singleton<SkirmishRatingManager>.Instance.getRating() > 0)
			tutorialStage = 5;

		Singleton<UserProgressManager>.Instance.TutorialStage = tutorialStage;
	}

	public void SetTutorialCamera(Camera c)
	{
		GetComponent<Canvas>().worldCamera = c;
	}

	public void UpdateStage()
	{
		int currentStage = Singleton<UserProgressManager>.Instance.TutorialStage;

		// Both finish callbacks fire on every call whose stage meets their condition, so past the
		// last stage both fire.
		if (currentStage > LAST_SINGLE_TUTORIAL_STAGE)
		{
			Singleton<GlobalCallbacksManager>.Instance.SingleplayerTutorialFinished();
		}

		if (currentStage >= tutorialStages.Length)
		{
			Singleton<GlobalCallbacksManager>.Instance.MultiplayerTutorialFinished();
        }

        if (!tutorialON || currentStage >= tutorialStages.Length)
        {
            Debug.LogWarning("TUTORIAL ENDED, CG!");
            Release();
            return;
        }

        // The stored stage also serves as the index into tutorialStages.
        tutorialStages[currentStage].Activate();
	}

	public void Restart()
	{
		if (!inited)
			return;

		Release();

		Debug.Log("Restart tut started");
		// Deactivates all tut stages, to immediately start tut
		foreach (TutorialStage stage in tutorialStages)
		{
			// Each stage is deactivated inside its own try, so one failing stage does not stop the
			// rest.
			try
			{
				if (stage.isActive())
					stage.Deactivate();
			}
			catch (Exception e)
			{
				Debug.LogError(e.StackTrace);
			}
		}

		// LoadProgress calls UpdateStage only when the tutorial is off or past its last stage.
		LoadProgress();
		Debug.Log("Restart tut ended");
	}

	public void Release()
	{
		// Stops a pending BlockSceneObjects, so it cannot disable components after they are
		// re-enabled below.
		StopAllCoroutines();

		if (forcedGameObject != null)
		{
			// Only the root's layer was cached, so the whole hierarchy receives that one layer
			// back.
			forcedGameObject.SetLayerRecursively(cachedForcedLayer);
			forcedGameObject = null;
		}

		if (blockedComponents != null)
		{
			for (int i = 0; i < blockedComponents.Length; i++) {
				if (blockedComponents[i] != null) {
					blockedComponents[i].enabled = true;
				}
			}

			blockedComponents = null;
		}

		SetGraphicsRaycastersTo(uiLayerMask);
    }

	public void StartForce(TutorialElement element, MonoBehaviour[] componentsToBlock = null, float arrowDelay = 1f)
    {
		if (element == null)
		{
			Debug.LogError("Missing tutorial element!");
			return;	
        }

		// Undoes any previous force first, so only one element is forced at a time.
		Release();

		GameObject go = element.gameObject;
		Debug.LogWarning("Start forcing gameobject " + go.name);

		if (forcedGameObject == go)
			return;

		if (componentsToBlock != null)
		{
			// The components are recorded at once but disabled only after arrowDelay in scaled
			// time.
			StartCoroutine(BlockSceneObjects(componentsToBlock, arrowDelay));
        }

		Animator an = go.GetComponent<Animator>();
		if (an != null)
		{
			an.SetBool("Pulsing", true);
		}

		forcedGameObject = go;
		if (forcedGameObject != null)
		{
			cachedForcedLayer = forcedGameObject.layer;
			// Moves the element onto the tutorial layer, then limits all raycasters to
			// tutorialLayerMask.
			go.SetLayerRecursively((int)cachedTutorialLayer);
			Block();
			TutorialArrow.Instance.PointAt(element, arrowDelay);
		}
	}

	private IEnumerator BlockSceneObjects(MonoBehaviour[] componentsToBlock, float delay = 1f)
	{
		blockedComponents = componentsToBlock;
		yield return new WaitForSeconds(delay);

		for (int i = 0; i < componentsToBlock.Length; i++)
			componentsToBlock[i].enabled = false;
	}

	private void Block()
	{
		SetGraphicsRaycastersTo(tutorialLayerMask);
    }

	public void AddGraphicsRaycaster(GraphicRaycasterExt raycaster)
	{
		raycasters.Add(raycaster);
    }

	private void SetGraphicsRaycastersTo(LayerMask layer)
	{
		for (int i = 0; i < raycasters.Count; i++)
		{
			var raycaster = raycasters[i];
			raycaster.LayerMask = layer;
		}
    }
}
