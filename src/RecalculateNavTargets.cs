/*
 * Rebuilds navigation links. Each active target is linked to every other active target whose
 * collider is the first thing hit by a line cast between the two collider centres. Each active
 * target is then marked not disposed, and flagged pass-through when it is not an end point and has
 * exactly two links.
 */
using System;
using UnityEngine;

[Serializable]
public class RecalculateNavTargets : MonoBehaviour
{
    public RecalculateNavTargets() {
    }

    public static void Recalculate(GameObject[] navTargets) {
        for (int i = 0; i < navTargets.Length; i++) {
            GameObject navTarget = navTargets[i];
            if (navTarget.activeInHierarchy) {
                NavTarget navTargetComponent = navTarget.GetComponent<NavTarget>();
                UnityScript.Lang.Array connectedPoints = new UnityScript.Lang.Array();
                for (int j = 0; j < navTargets.Length; j++) {
                    if (i != j) {
                        GameObject target = navTargets[j];
                        if (target.activeInHierarchy) {
                            RaycastHit raycastHit = default(RaycastHit);
                            // The cast tests layers 0, 8, 10 and 14.
                            int layerMask = 1 | 1 << 8 | 1 << 10 | 1 << 14;
                            bool collisionFound = Physics.Linecast(
                                navTarget.collider.bounds.center,
                                target.collider.bounds.center,
                                out raycastHit,
                                layerMask);
                            // A link exists only when the first hit is the target itself, so
                            // anything on those layers in between breaks it; each direction is
                            // tested on its own, so links can be one-sided.
                            if (collisionFound && raycastHit.transform == target.transform) {
                                connectedPoints.Add(target);
                            }
                        }
                    }
                }
                navTargetComponent.connectedPoints = (GameObject[]) connectedPoints.ToBuiltin(
                    typeof(GameObject));
                navTargetComponent.disposed = false;
                // Pass-through starts as the opposite of endPoint and stays true only with exactly
                // two links, as on a corridor.
                navTargetComponent.passThrough = !navTargetComponent.endPoint;
                if (navTargetComponent.passThrough) {
                    navTargetComponent.passThrough = navTargetComponent.connectedPoints.Length == 2;
                }
            }
        }
    }
}
