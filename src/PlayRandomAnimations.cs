/*
 * Cross-fades to a weighted random animation each time the scheduled change time passes, then sets
 * the next change time.
 */
using UnityEngine;

[UnityEngine.RequireComponent(typeof(UnityEngine.Animation))]
public class PlayRandomAnimations : MonoBehaviour
{
	public string[] animationNames;
	public float[] animationWeights;
	public bool lengthBasedOnClip = false;
	public float fixedLength;
	public float randomLength;
	public float crossFadeBetwenAnimations;
	private UnityEngine.Animation meshAnimation;
	private float changeAnimationTime = -1;
	public virtual void Awake()
	{
		meshAnimation = GetComponent<UnityEngine.Animation>();
	}
	public virtual void FixedUpdate()
	{
		if (changeAnimationTime < Time.fixedTime)
		{
			int index = Utils.RandomWithWeights(animationWeights);

			meshAnimation.CrossFade(animationNames[index], crossFadeBetwenAnimations);

			// A 2 s clip with a 0.4 s fade schedules the next change 1.8 s later, half a fade
			// before the clip ends.
			changeAnimationTime = (Time.fixedTime + (lengthBasedOnClip ? meshAnimation[animationNames[index]].length - crossFadeBetwenAnimations / 2 : fixedLength + randomLength * Random.value));
		}
	}
}
