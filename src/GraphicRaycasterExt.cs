/*
 * Replaces the stock UI graphic raycaster with one that also drops hits whose GameObject layer is
 * outside LayerMask. Raycast converts the pointer to viewport space and returns early if the
 * pointer falls outside it. When the canvas is not screen-space overlay, it then measures the
 * nearest 3D or 2D physics blocker. It gathers candidate graphics, sorted front to back, through
 * the static helper, and keeps those that pass the layer, facing and distance tests. Each instance
 * registers with TutorialManager on Awake, so the tutorial can rewrite LayerMask to limit what can
 * be clicked.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class GraphicRaycasterExt : GraphicRaycaster
{
    /// <summary>
    /// Snapshot of the serialized mask, taken at Awake.
    /// </summary>
    public LayerMask CachedLayerMask { get; set; }

    [SerializeField]
    private LayerMask layerMask;

    /// <summary>
    /// TutorialManager rewrites this on every registered raycaster to switch between its UI mask
    /// and its tutorial mask.
    /// </summary>
    public LayerMask LayerMask { get { return layerMask; } set { layerMask = value; } }

    [System.NonSerialized]
    private static readonly List<Graphic> sortedGraphics = new List<Graphic>();
    [System.NonSerialized]
    private List<Graphic> raycastResults = new List<Graphic>();

    /// <summary>
    /// Looked up with GetComponent on each access, and Raycast reads it many times per call.
    /// </summary>
    public Canvas Canvas { get { return this.GetComponent<Canvas>(); } }

    protected override void Awake()
    {
        base.Awake();
        CachedLayerMask = LayerMask;

        // Reading Instance instantiates the tutorial prefab when no manager exists yet.
        if (TutorialManager.Instance != null)
            TutorialManager.Instance.AddGraphicsRaycaster(this);
    } 

    /// <summary>
    /// Perform a raycast using the worldCamera and pointerPosition defaulting to the the Graphic's canvas camera if worldCamera is null.
    /// </summary>
    /// <param name="eventData">current event data</param>
    /// <param name="resultAppendList">List of hit objects to append new results to.</param>
    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
        if (Canvas == null)
            return;

        // Convert to view space
        Vector2 pos;
        // Without a camera the pointer is divided by the screen or display size; at 1920x1080, a
        // pointer at (960, 540) becomes (0.5, 0.5).
        if (eventCamera == null)
        {
            int displayIndex = Canvas.targetDisplay;
            float w = Screen.width;
            float h = Screen.height;
            // In fullscreen, the target display's system resolution replaces Screen size, but only
            // when that display index exists.
            if (Screen.fullScreen && displayIndex < Display.displays.Length)
            {
                Display display = Display.displays[displayIndex];
                w = display.systemWidth;
                h = display.systemHeight;
            }
            pos = new Vector2(eventData.position.x / w, eventData.position.y / h);
        }
        else
            pos = eventCamera.ScreenToViewportPoint(eventData.position);

        // If it's outside the camera's viewport, do nothing
        if (pos.x < 0f || pos.x > 1f || pos.y < 0f || pos.y > 1f)
            return;

        // Starts unbounded, so with no blocker found every graphic passes the distance test below.
        float hitDistance = float.MaxValue;

        Ray ray = new Ray();

        if (eventCamera != null)
            ray = eventCamera.ScreenPointToRay(eventData.position);

        if (Canvas.renderMode != RenderMode.ScreenSpaceOverlay && blockingObjects != BlockingObjects.None)
        {
            // Physics casts span the camera's clip range, or 100 units when there is no camera.
            float distanceToClipPlane = 100.0f;

            if (eventCamera != null)
                distanceToClipPlane = eventCamera.farClipPlane - eventCamera.nearClipPlane;

            if (blockingObjects == BlockingObjects.ThreeD || blockingObjects == BlockingObjects.All)
            {
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, distanceToClipPlane, (int)m_BlockingMask))
                    hitDistance = hit.distance;
            }

            if (blockingObjects == BlockingObjects.TwoD || blockingObjects == BlockingObjects.All)
            {
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, distanceToClipPlane, (int)m_BlockingMask);

                if (hit.collider != null)
                    hitDistance = hit.fraction * distanceToClipPlane;
            }
        }

        raycastResults.Clear();
        // Fills raycastResults in descending depth; it is cleared first because the list persists
        // between calls.
        GraphicRaycasterExt.Raycast(Canvas, eventCamera, eventData.position, raycastResults);

        for (var i = 0; i < raycastResults.Count; ++i)
        {
            GameObject go = raycastResults[i].gameObject;

            if (!LayerMaskUtility.ContainsLayer(LayerMask, go.layer))
                continue;

            bool appendGraphic = true;

            // A positive dot product means the graphic's forward axis lies within 90 degrees of
            // the camera's forward, or world forward, so back-facing graphics are skipped.
            if (ignoreReversedGraphics)
            {
                if (eventCamera == null)
                {
                    // If we don't have a camera we know that we should always be facing forward
                    appendGraphic = Vector3.Dot(Vector3.forward, go.transform.rotation * Vector3.forward) > 0;
                }
                else
                {
                    // If we have a camera compare the direction against the cameras forward.
                    appendGraphic = Vector3.Dot(eventCamera.transform.rotation * Vector3.forward, go.transform.rotation * Vector3.forward) > 0;
                }
            }

            if (appendGraphic)
            {
                float distance = 0;
                // Ray-plane intersection: the offset to the graphic projected on its normal,
                // divided by the ray direction projected on that normal.
                if (eventCamera != null && Canvas.renderMode != RenderMode.ScreenSpaceOverlay)
                    distance = Vector3.Dot(go.transform.forward, go.transform.position - ray.origin) / Vector3.Dot(go.transform.forward, ray.direction);
                else
                    distance = 0;

                // Negative means the graphic is behind the ray origin; values at or beyond
                // hitDistance are behind a physics blocker.
                if (distance >= 0 && distance < hitDistance)
                {
                    RaycastResult castResult = new RaycastResult
                    {
                        gameObject = go,
                        module = this,
                        distance = distance,
                        screenPosition = eventData.position,
                        index = resultAppendList.Count,
                        depth = raycastResults[i].depth,
                        sortingLayer = Canvas.sortingLayerID,
                        sortingOrder = Canvas.sortingOrder
                    };

                    resultAppendList.Add(castResult);
                }
            }
        }
    }

    /// <summary>
    /// Keeps drawn raycast-target graphics whose rectangle contains the pointer and whose own
    /// Raycast accepts it.
    /// </summary>
    private static void Raycast(Canvas canvas, Camera eventCamera, Vector2 pointerPosition, List<Graphic> results)
    {
        IList<Graphic> foundGraphics = GraphicRegistry.GetGraphicsForCanvas(canvas);
        for (int i = 0; i < foundGraphics.Count; ++i)
        {
            Graphic graphic = foundGraphics[i];

            // -1 means it hasn't been processed by the canvas, which means it isn't actually drawn
            if (graphic.depth == -1 || !graphic.raycastTarget || !RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, eventCamera) || !graphic.Raycast(pointerPosition, eventCamera))
                continue;

            sortedGraphics.Add(graphic);
        }

        // Higher depth draws on top, and comparing g2 with g1 sorts descending: depths 3, 7, 5
        // come out as 7, 5, 3.
        sortedGraphics.Sort(delegate (Graphic g1, Graphic g2)
        {
            return g2.depth.CompareTo(g1.depth);
        });

        for (int i = 0; i < sortedGraphics.Count; ++i)
        {
            results.Add(sortedGraphics[i]);
        }

        sortedGraphics.Clear();
    }
}
