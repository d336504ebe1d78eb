using UnityEngine;

/// <summary>
/// Maths, random and hierarchy helpers shared by the game's scripts.
/// </summary>
public static class Utils {

	/// <summary>
	/// One step of turning t toward target: the direction is masked per axis (for example
	/// (1, 0, 1) turns only around y), and speed is the slerp factor of this call. A zero
	/// direction keeps the current rotation.
	/// </summary>
	public static Quaternion LookAt(Transform t, Vector3 target, Vector3 mask, float speed) {
		Vector3 d = target - t.position;
		d = new Vector3(d.x * mask.x, d.y * mask.y, d.z * mask.z);
		if(d == Vector3.zero)
			return t.rotation;
		return Quaternion.Slerp(t.rotation, Quaternion.LookRotation(d), speed);
	}

	/// <summary>
	/// Signed angle in degrees from a to b around the axis n, measured in the plane normal to n:
	/// positive is clockwise seen from the tip of n, so right of forward around up is +90.
	/// </summary>
	public static float AngleBetween(Vector3 a, Vector3 b, Vector3 n) {
		Vector3 axis = n.normalized;
		float y = Vector3.Dot(axis, Vector3.Cross(a, b));
		float x = Vector3.Dot(a, b) - Vector3.Dot(a, axis) * Vector3.Dot(b, axis);
		return (float) (System.Math.Atan2(y, x) * 180 / System.Math.PI);
	}

	/// <summary>
	/// Inclusive at both ends, so the last index is passed as Length - 1.
	/// </summary>
	public static bool IsBetween(float v, float min, float max) {
		return v >= min && v <= max;
	}

	/// <summary>
	/// Launch velocity at angle degrees above the horizontal that lands on to under
	/// Physics.gravity, but never slower than minVel; a target too high for the angle gets minVel.
	/// </summary>
	public static Vector3 BallisticVel(Vector3 from, Vector3 to, float angle, float minVel) {
		Vector3 dir = to - from;
		float h = dir.y;
		dir.y = 0;
		float dist = dir.magnitude;
		double a = angle * Mathf.Deg2Rad;
		double tan = System.Math.Tan(a);
		double cos = System.Math.Cos(a);
		// Height at distance dist is dist*tan(a) - g*dist^2 / (2*v^2*cos^2(a)); solved for v.
		double rise = dist * tan - h;
		float vel = minVel;
		if(rise > 0) {
			double v = System.Math.Sqrt(Physics.gravity.magnitude * dist * dist / (2 * cos * cos * rise));
			if(v > minVel)
				vel = (float) v;
		}
		dir.y = (float) (dist * tan);
		return dir.normalized * vel;
	}

	/// <summary>
	/// Index i with probability w[i] / sum(w).
	/// </summary>
	public static int RandomWithWeights(float[] w) {
		float sum = 0;
		for(int i = 0; i < w.Length; i++)
			sum += w[i];
		float r = Random.value * sum;
		for(int i = 0; i < w.Length; i++) {
			if(r < w[i])
				return i;
			r -= w[i];
		}
		// Random.value can be exactly 1.
		return w.Length - 1;
	}

	/// <summary>
	/// Puts dst and each child of it that src has by name (recursively) at the world position and
	/// rotation of its src counterpart, so a ragdoll takes the pose of the body it replaces.
	/// </summary>
	public static void CopyTransformsRecurse(Transform src, Transform dst) {
		dst.position = src.position;
		dst.rotation = src.rotation;
		for(int i = 0; i < dst.childCount; i++) {
			Transform child = dst.GetChild(i);
			Transform srcChild = src.Find(child.name);
			if(srcChild != null)
				CopyTransformsRecurse(srcChild, child);
		}
	}

	/// <summary>
	/// Shuffles a in place and returns it, so the result can be cast back to the array type passed.
	/// </summary>
	public static object[] Shuffle(object[] a) {
		for(int i = a.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			object tmp = a[i];
			a[i] = a[j];
			a[j] = tmp;
		}
		return a;
	}

	/// <summary>
	/// Clamps an angle in degrees to [min, max] after taking the turn of it nearest the middle of
	/// the limits, so 350 with limits -30..30 is read as -10.
	/// </summary>
	public static float ClampAngle(float a, float min, float max) {
		float mid = (min + max) / 2;
		a -= 360 * (float) System.Math.Floor((a - mid + 180) / 360);
		return Mathf.Clamp(a, min, max);
	}

	public static void PlayRandomClip(AudioSource s, AudioClip[] clips) {
		if(clips.Length > 0)
			s.PlayOneShot(clips[Random.Range(0, clips.Length)], GlobalProperties.soundFxVolume);
	}

	/// <summary>
	/// Breaks lines at spaces so no line is longer than width characters, except a single word
	/// longer than width. Existing line breaks are kept.
	/// </summary>
	public static string BreakString(string s, int width) {
		string[] lines = s.Split('\n');
		for(int l = 0; l < lines.Length; l++) {
			string[] words = lines[l].Split(' ');
			string line = words[0];
			string result = string.Empty;
			for(int i = 1; i < words.Length; i++) {
				if(line.Length + 1 + words[i].Length > width) {
					result += line + "\n";
					line = words[i];
				} else
					line += " " + words[i];
			}
			lines[l] = result + line;
		}
		return string.Join("\n", lines);
	}

	/// <summary>
	/// Wraps idx into 0..len-1, so stepping past either end continues from the other.
	/// </summary>
	public static int CheckIndex(int idx, int len) {
		return ((idx % len) + len) % len;
	}

	/// <summary>
	/// The top-most of go and its ancestors that has the tag, or null if none has it.
	/// </summary>
	public static GameObject FindRootGameObject(GameObject go, string tag) {
		GameObject found = null;
		for(Transform t = go.transform; t != null; t = t.parent) {
			if(t.gameObject.CompareTag(tag))
				found = t.gameObject;
		}
		return found;
	}
}
