/*
 * Keeps a target level ID and serializable container across scene loads.
 */
using UnityEngine;

public class NextSceneContainer : MonoBehaviour
{
	public int toLevelID = 0;
	public SerializableContainer serializableContainer;
	public virtual void Awake()
	{
		Object.DontDestroyOnLoad(this);
	}
}
