/*
 * Base for reusable bullets. initialize moves the object to a start transform, shows the sprite,
 * turns physics on and calls every initialize listener on the same object. impact hides the
 * sprite, makes the body static, disables the collider, calls the impact listeners and deactivates
 * the object after deinitTimeout seconds. Awake caches the listeners, renderer and collider, so it
 * must run before initialize.
 */
using UnityEngine;

[DisallowMultipleComponent]
public abstract class BulletController : MonoBehaviour
{
    [SerializeField]
    protected float deinitTimeout = 1.0f;
    [SerializeField]
    private bool dynamicPhysics;

    private Rigidbody2D body;
    private SpriteRenderer sRenderer;
    private BulletInitializeListener[] initListeners;
    private BulletImpactListener[] impactListeners;
    protected Collider2D colliderComp;

    [SerializeField]
    protected DamageType damageType;

    protected bool impacted;

    protected virtual void Awake()
    {
        sRenderer = GetComponent<SpriteRenderer>();
        initListeners = GetComponents<BulletInitializeListener>();
        impactListeners = GetComponents<BulletImpactListener>();
        colliderComp = GetComponent<Collider2D>();
    }

    public virtual void initialize(Transform start)
    {
        transform.position = start.position;
        initialiseRotation(start);

        showBulletGraphics(true);
        enableBulletPhysics(true);

        impacted = false;
        foreach (var l in initListeners)
        {
            l.initialize();
        }
    }

    protected virtual void initialiseRotation(Transform start)
    {
        transform.rotation = start.rotation;
    }

    protected virtual void deinitialize()
    {
        gameObject.SetActive(false);
    }

    protected virtual void impact()
    {
        impacted = true;
        
        showBulletGraphics(false);
        enableBulletPhysics(false);

        // Invoke finds the method by its name string, so renaming deinitialize breaks the delayed
        // deactivation; with the default 1.0 the object turns inactive one second after impact.
        Invoke("deinitialize", deinitTimeout);

        foreach (var l in impactListeners)
        {
            l.impact();
        }
    }

    protected Rigidbody2D getBody()
    {
        if (body == null)
        {
            body = GetComponent<Rigidbody2D>();
        }
        return body;
    }

    protected void showBulletGraphics(bool show)
    {
        if(sRenderer != null)
            sRenderer.enabled = show;
    }

    protected void enableBulletPhysics(bool enable)
    {
        if(!enable)
            getBody().bodyType = RigidbodyType2D.Static;
        else 
            getBody().bodyType = dynamicPhysics ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;

        if(colliderComp != null)
            colliderComp.enabled = enable;
    }
}
