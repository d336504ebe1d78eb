// Stand-in for two of the Unity engine's standard-asset scripts that the game names (no engine here):
// an image effect and a mesh combiner. Nothing is drawn, so they only keep their state.
using UnityEngine;

public class FastBloom : MonoBehaviour { }

public class CombineChildren : MonoBehaviour
{
	/// <summary>How many times the children's meshes were combined; nothing is drawn.</summary>
	internal int combined;

	public void Calculate() { combined++; }

	public void ClearCombinedChildren() { combined = 0; }
}
