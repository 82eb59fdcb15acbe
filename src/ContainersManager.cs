/*
 * Opens a container window. It records the capsule type and an optional restored drop list in
 * public properties for other code to read. Then it creates the window from a prefab and binds the
 * window's canvas to the active scene camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContainersManager : Singleton<ContainersManager> {
    public CapsuleType CurrentContainerType { get; private set; }
    public List<CapsuleFinalDrop> RestoredDrop { get; private set; }

    /// <summary>
    /// Enum values above 2 count as rare, so the order of ContainerType decides rarity.
    /// </summary>
    public bool IsContainerRare(ContainerType type)
    {
        return (int)type > 2;
    }

    public void ResetRestoredDrop()
    {
        RestoredDrop = null;
    }

    public void initialise()
    {

    }

    /// <summary>
    /// RestoredDrop is set before the window is created. openContainer never clears it, so a later
    /// plain open still sees this list unless ResetRestoredDrop runs first.
    /// </summary>
    public void openContainerRestored(int capsuleID, List<CapsuleFinalDrop> restored)
    {
        RestoredDrop = restored;
        openContainer(CapsuleSettings.getCapsuleType(capsuleID));
    }

    public void openContainer(CapsuleType type)
    {
    
        // Uses SceneNavigator's camera when that exists, and CameraController's otherwise.
        Camera sceneCamera;
        if (SceneNavigator.Instance != null)
        {
            sceneCamera = SceneNavigator.Instance.GetComponent<Camera>();
        }
        else
        {
            sceneCamera = CameraController.instance.GetComponent<Camera>();
        }

        CurrentContainerType = type;
        GameObject windowObj = GameObject.Instantiate(Resources.Load<GameObject>("prefabs/ui/ContainerOpened"));
        Canvas canvas = windowObj.GetComponent<Canvas>();
        canvas.worldCamera = sceneCamera;
        
        
    }
}
