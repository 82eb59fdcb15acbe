/*
 * Sets a layer on a GameObject and all its descendants, inactive ones included, and ignores null.
 */
using UnityEngine;

public static class GOExtensions
{
    public static void SetLayerRecursively(this GameObject go, int layerNumber)
    {
        if (go == null) return;
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }
}
