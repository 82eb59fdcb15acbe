/*
 * Shows its module child only while that child's vertical extent overlaps an orthographic camera's
 * view, checking every frame. RendererExtensions.IsVisibleFrom does the check by comparing the
 * rect's world corners with the camera's centre plus and minus orthographicSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopModuleContainerController : MonoBehaviour {

	[SerializeField] private RectTransform module;
	[SerializeField] private Camera camer;

	private void Reset() {
        // Editor default: picks any camera in the scene.
        camer = FindObjectOfType<Camera>();
    }

    private void Update() {
    	if (!module.gameObject.activeSelf) {
    		if (module.IsVisibleFrom(camer)) {
    			module.gameObject.SetActive(true);
    		}
    		return;
    	}

    	if (!module.IsVisibleFrom(camer)) {
    		module.gameObject.SetActive(false);
    	}
    }
}

public static class RendererExtensions {

    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera) {
        Vector3[] v = new Vector3[4];
        rectTransform.GetWorldCorners(v);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so a is the top
        // edge and b the bottom edge.
        float a = v[1].y;
        float b = v[0].y;
        float cMax = camera.transform.position.y + camera.orthographicSize;
        float cMin = camera.transform.position.y - camera.orthographicSize;
        if (a < cMax && a > cMin) {
        	return true;
        }
        if (b < cMax && b > cMin) {
        	return true;
        }
        // Visible if the top edge is inside the view, or the bottom edge is, or the rect spans
        // past both view edges. With the camera at y 0 and size 5, a rect from -10 to 10 passes
        // only this last test.
        if (b < cMin && a > cMax) {
        	return true;
        }
        return false;
    }
}
