/*
 * On Start, shows this object only when the save file exists in persistent data, or, with reverse
 * set, only when it does not.
 */
using System;
using UnityEngine;

[Serializable]
public class InactivateIfHasNoSavedFile : MonoBehaviour
{

	public bool reverse;

	public InactivateIfHasNoSavedFile()
	{
	}

	public virtual void Start()
	{
		if (this.reverse)
		{
			this.gameObject.SetActive(!SaveLoadFile.Exists(Application.persistentDataPath, "savedGame.gd"));
		}
		else
		{
			this.gameObject.SetActive(SaveLoadFile.Exists(Application.persistentDataPath, "savedGame.gd"));
		}
	}
}
