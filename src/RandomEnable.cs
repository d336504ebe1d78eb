/*
 * Keeps one randomly chosen object from gameObjects active at a time, switching after a random
 * delay between minDelay and maxDelay.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomEnable : MonoBehaviour
{
    public GameObject[] gameObjects;

    public float minDelay;

    public float maxDelay;

    private float turnTime;

    private int curIndex;

    public RandomEnable() {
        // -1 lets the first FixedUpdate pick an object at once.
        this.turnTime = -1;
    }

    public virtual void FixedUpdate() {
        if (Time.fixedTime <= this.turnTime) {
            return;
        }
        // Null entries are skipped, but the array must not be empty.
        if (this.gameObjects[this.curIndex] != null) {
            this.gameObjects[this.curIndex].SetActive(false);
        }
        // The integer overload excludes the upper bound, so every index can be chosen, including
        // the one just turned off.
        this.curIndex = UnityEngine.Random.Range(0, this.gameObjects.Length);
        if (this.gameObjects[this.curIndex] != null) {
            this.gameObjects[this.curIndex].SetActive(true);
        }
        this.turnTime = Time.fixedTime + UnityEngine.Random.Range(this.minDelay, this.maxDelay);
    }
}
