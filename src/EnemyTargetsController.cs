/*
 * Keeps one shared list of enemy targets: the registered clones first, then the player character,
 * keeping only those that exist and report isActiveTarget. The list is rebuilt on every
 * registration and whenever updateTargetsList is called. Callers index it by a short id through
 * getTarget.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyTargetsController : MonoBehaviour
{
    public static EnemyTargetsController instance;


    private ShootableTarget character;
    private List<ShootableTarget> cloneTargets = new List<ShootableTarget>(64);
    public List<ShootableTarget> targetsList = new List<ShootableTarget>(128);


    protected void Awake()
    {
        // The last instance to wake becomes the static instance.
        instance = this;
    }


    public List<ShootableTarget> getTargets()
    {
        return targetsList;
    }



    public ShootableTarget getTarget(short targetId)
    {
        // Ids at or beyond the count give null. An id is a list position, so it can point at a
        // different target after a rebuild.
        if (targetId >= targetsList.Count)
        {
            return null;
        }

        return targetsList[targetId];
    }

    public void updateTargetsList()
    {
        // Clones skipped for being inactive stay in cloneTargets, so they return on a later
        // rebuild if active again.
        targetsList.Clear();

        foreach (ShootableTarget target in cloneTargets)
        {
            addTargetToList(target);
        }

        addTargetToList(character);
    }

    private void addTargetToList(ShootableTarget target)
    {
        if (target != null && target.isActiveTarget())
        {
            targetsList.Add(target);
        }
    }


    public void addPlayerTarget(ShootableTarget target)
    {
        character = target;

        updateTargetsList();
    }

    public void addCloneTarget(ShootableTarget target)
    {
        cloneTargets.Add(target);

        updateTargetsList();
    }
}
