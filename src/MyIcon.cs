/*
 * Only holds a texture reference in the icon field and has no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class MyIcon : MonoBehaviour
{
	public Texture2D icon;
}
