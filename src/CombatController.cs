/*
 * Tracks enemies that this object's collider can see within maxDistance and lets callers select
 * among them. FixedUpdate rescans every checkInterval seconds and drops the target once it is
 * gone, inactive, retagged or missing from the visible list. SetNearestTarget, NextTarget,
 * CycleTarget and SetTarget move the selection through visibleEnemies.
 */
using System;
using UnityEngine;

[Serializable]
public class CombatController : MonoBehaviour
{
    public float maxDistance;

    public float checkInterval;

    public float unselectInterval;

    public GameObject[] visibleEnemies;

    public GameObject targetEnemy;

    public int targetEnemyIndex = -1;

    public float autoTargetDistance;

    private float lastChecking;

    private float checkCountDown;

    private float unselectCountDown;

    private int nearestTargetIndex;

    public CombatController()
    {
        maxDistance = 15;
        checkInterval = 0.5f;
        unselectInterval = 30;
        targetEnemyIndex = -1;
        autoTargetDistance = 2.5f;
        lastChecking = -1;
        checkCountDown = -1;
        unselectCountDown = -1;
        nearestTargetIndex = -1;
    }

    public virtual void FixedUpdate()
    {
        if ((targetEnemy == null) || !targetEnemy.activeInHierarchy || targetEnemy.tag != "Enemy" || !IsTargetVisible())
        {
            targetEnemy = null;
            targetEnemyIndex = -1;
            nearestTargetIndex = -1;
            checkCountDown = -1;
        }

        // Setting checkCountDown to -1 when the target is lost forces this rescan in the same
        // step.
        if (!(checkCountDown >= Time.fixedTime))
        {
            visibleEnemies = FindVisibleEnemies();
            lastChecking = Time.fixedTime;
            checkCountDown = lastChecking + checkInterval;
            // The rescan may reorder the list, so the selected target's index follows it.
            if (targetEnemyIndex >= 0)
                targetEnemyIndex = visibleEnemies == null ? -1 : System.Array.IndexOf(visibleEnemies, targetEnemy);
        }
    }

    private GameObject[] FindVisibleEnemies()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        UnityScript.Lang.Array found = new UnityScript.Lang.Array();
        float nearestDistance = maxDistance;
        float currentDistance = default(float);
        // Sight is blocked by colliders on layers 0, 8 and 15.
        int layerMask = 1 << 15 | 1 << 8 | 1 << 0;
        nearestTargetIndex = -1;
        for (int i = 0; i < enemies.Length; i++)
        {
            GameObject enemy = enemies[i];
            if (enemy.collider != null)
            {
                currentDistance = Vector3.Distance(enemy.collider.bounds.center, collider.bounds.center);
                if (!(currentDistance > maxDistance) && !Physics.Linecast(collider.bounds.center, enemy.collider.bounds.center, layerMask))
                {
                    // An enemy nearer than all before it goes to the front and others go to the
                    // back, so index 0 is always the nearest but the rest are unsorted: distances
                    // 5, 3, 8, 4 give the order 3, 5, 8, 4.
                    if (!(currentDistance >= nearestDistance))
                    {
                        found.Unshift(enemy);
                        nearestDistance = currentDistance;
                        // nearestTargetIndex becomes 0 only when the front enemy is within
                        // autoTargetDistance; each scan first resets it to -1.
                        if (!(currentDistance > autoTargetDistance))
                            nearestTargetIndex = 0;
                    }
                    else
                        found.Add(enemy);
                }
            }
        }

        // When no enemy is visible this returns null rather than an empty array, and the other
        // methods test for null.
        return found.length <= 0 ? null : (GameObject[])(found.ToBuiltin(typeof(GameObject)));
    }

    private bool IsTargetVisible()
    {
        if (visibleEnemies != null)
        {
            GameObject[] enemies = visibleEnemies;
            for (int i = 0; i < enemies.Length; i++)
            {
                GameObject enemy = enemies[i];
                if (enemy == targetEnemy)
                    return true;
            }
        }

        return false;
    }

    public virtual bool IsAnyTargetInRange()
    {
        return visibleEnemies != null && visibleEnemies.Length > 0;
    }

    public virtual void SetNearestTarget()
    {
        if (targetEnemyIndex < 0)
        {
            visibleEnemies = FindVisibleEnemies();
            lastChecking = Time.fixedTime;
            checkCountDown = lastChecking + checkInterval;
            // Only acts when nothing is selected, and only selects an enemy within
            // autoTargetDistance.
            if (visibleEnemies != null && nearestTargetIndex >= 0)
                SetTarget(nearestTargetIndex);
        }
    }

    public virtual void NextTarget()
    {
        // Steps forward; from no selection or from the last entry it goes to nearestTargetIndex,
        // which may be -1 and then unselects through SetTarget.
        if (visibleEnemies != null)
            SetTarget(!(targetEnemyIndex < 0 || targetEnemyIndex + 1 == visibleEnemies.Length) ? targetEnemyIndex + 1 : nearestTargetIndex);
    }

    public virtual void CycleTarget()
    {
        // Unlike NextTarget, stepping past the last entry or having no visible enemies unselects
        // instead of wrapping; from no selection, -1 + 1 picks the nearest at 0.
        if (visibleEnemies != null && targetEnemyIndex + 1 != visibleEnemies.Length)
            SetTarget(targetEnemyIndex + 1);
        else
            Unselect();
    }

    public virtual void SetTarget(int index)
    {
        // Reads visibleEnemies.Length, so callers check visibleEnemies for null first.
        if (Utils.IsBetween(index, 0, visibleEnemies.Length))
        {
            targetEnemyIndex = index;
            targetEnemy = visibleEnemies[targetEnemyIndex];
        }
        else
            Unselect();
    }

    public virtual void Unselect()
    {
        targetEnemyIndex = -1;
        targetEnemy = null;
        unselectCountDown = Time.fixedTime + unselectInterval;
    }

    public virtual float GetLastChecking()
    {
        return lastChecking;
    }
}
