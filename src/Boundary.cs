/*
 * Serializable pair of 2D points, min and max, both starting at zero.
 */
using System;

[Serializable]
public class Boundary
{
    public UnityEngine.Vector2 min = UnityEngine.Vector2.zero;
    public UnityEngine.Vector2 max = UnityEngine.Vector2.zero;
}
