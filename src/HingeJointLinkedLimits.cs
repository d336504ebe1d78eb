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
			float _diference = Mathf.DeltaAngle(_rotation.eulerAngles.z, lastLinkedRotation.eulerAngles.z);
			float _newMax = ((Component)this).hingeJoint.limits.max - _diference;
			JointLimits _limits = ((Component)this).hingeJoint.limits;
			float _newMin;
			JointLimits _limit;
			float _value0;
			_value0 = _newMax;
			_limits.max = _value0;
			((Component)this).hingeJoint.limits = _limits;
			_newMin = ((Component)this).hingeJoint.limits.min - _diference;
			_limit = ((Component)this).hingeJoint.limits;
			float _value1;
			_value1 = _newMin;
			_limit.min = _value1;
			((Component)this).hingeJoint.limits = _limit;
		}
		this.lastLinkedRotation = _rotation;
	}

	public virtual void Main()
	{
	}
}
