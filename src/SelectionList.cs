using UnityEngine;

/// <summary>
/// Keeps the one selected puzzle piece: a new selection sends Select(false) to the previous one,
/// and the marker follows the selected piece.
/// </summary>
[System.Serializable]
public class SelectionList : MonoBehaviour
{
	public Transform marker;
	private Transform selection;

	public void SetSelection (Transform t)
	{
		// The previous piece answers Select(false) by calling back with itself; that call is
		// ignored because it is still the selection.
		if (t == selection)
			return;
		if (selection != null)
			selection.SendMessage("Select", false, SendMessageOptions.DontRequireReceiver);
		selection = t;
	}

	void LateUpdate ()
	{
		if (marker != null && selection != null)
			marker.position = selection.position;
	}
}
