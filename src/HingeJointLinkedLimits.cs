using System;
using UnityEngine;

[Serializable]
public class HingeJointLinkedLimits : MonoBehaviour
{

	private Quaternion lastLinkedRotation;
	public GameObject linkedTo;

	public HingeJointLinkedLimits()
	{
	}

	public virtual void Awake()
	{
		// linkedTo must be assigned before Awake.
		this.lastLinkedRotation = this.linkedTo.transform.rotation;
	}

	public virtual void FixedUpdate()
	{
		Quaternion _rotation = this.linkedTo.transform.rotation;
		if (_rotation != this.lastLinkedRotation)
		{
			// Euler Z wraps at 360, so the difference is taken the short way round: a small turn
			// across zero shifts the limits by that small angle.
			float _difference = Mathf.DeltaAngle(_rotation.eulerAngles.z, lastLinkedRotation.eulerAngles.z);
			float _newMax = this.hingeJoint.limits.max - _difference;
			JointLimits _limits = this.hingeJoint.limits;
			float _newMin;
			JointLimits _limit;
			_limits.max = _newMax;
			this.hingeJoint.limits = _limits;
			_newMin = this.hingeJoint.limits.min - _difference;
			_limit = this.hingeJoint.limits;
			_limit.min = _newMin;
			this.hingeJoint.limits = _limit;
		}
		this.lastLinkedRotation = _rotation;
	}
}
