/*
 * Reuses bullet instances. getBullet reactivates the first inactive pooled object it finds. If
 * none is free, it clones the model, records the clone and runs the optional callback once for
 * that new instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletPool<T> where T : BulletController
{
    private T model;
    private List<T> objects;
    private Action<T> onInstantiateAction;

    public BulletPool(T model, Action<T> onInstantiateAction = null)
    {
        this.model = model;
        this.onInstantiateAction = onInstantiateAction;
        objects = new List<T>();
    }

    public T getBullet()
    {
        foreach (var t in objects)
        {
            // Bullets deactivate their own GameObject after impact, and that is what makes them
            // reusable here.
            if (!t.gameObject.activeInHierarchy)
            {
                t.gameObject.SetActive(true);
                return t;
            }
        }

        T o = UnityEngine.Object.Instantiate(model.gameObject).GetComponent<T>(); 
        objects.Add(o);
        if (onInstantiateAction != null)
            onInstantiateAction(o);

        return o;
    }

}
