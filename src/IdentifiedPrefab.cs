/*
 * Pairs an integer id with a prefab as one serializable record.
 */
using System;
using UnityEngine;

[Serializable]
public class IdentifiedPrefab
{
    public int id;

    public GameObject prefab;

    public IdentifiedPrefab() {
    }
}
