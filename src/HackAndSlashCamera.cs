/*
 * Drives a follow camera that trails a tagged target, easing its yaw, height and distance, and
 * pulls in when geometry blocks the view. Update reacquires the target and reads vertical look
 * input. LateUpdate then places the camera after the target has moved for the frame, and measures
 * realDistance. A LookAt request replaces the follow logic until its time runs out. Collision
 * comes from four linecasts at the corners of the near clip plane; the nearest hit limits the
 * distance and scales the height offset.
 */
using System;
using UnityEngine;

[Serializable]
public class HackAndSlashCamera : MonoBehaviour
{

	public Transform target;
	public String cameraTagName;
	public float distance;
	public float height;
	public float heightDamping;
	public float rotationDamping;
	public float distanceDamping;
	/// <summary>
	/// Damping used when an obstruction pulls the camera in; distanceDamping is used when it eases
	/// back out.
	/// </summary>
	public float collisionDistanceDamping;
	public float collisionMargin;
	private Transform lookAtTransform;
	/// <summary>
	/// Absolute time in seconds, compared with Time.time, until which the look-at override stays
	/// active.
	/// </summary>
	private float lookAtTimeOut;
	private float lookAtSpeed;
	/// <summary>
	/// Extra vertical offset from look input, added to height; it eases back to zero once Time.time
	/// passes lookYTime.
	/// </summary>
	private float lookY;
	private float lookYTime;
	public float lookYMinLimits;
	public float lookYMaxLimits;
	public float realDistance;
	/// <summary>
	/// Working distance limit that eases toward distance every frame, so SetDistance changes take
	/// effect gradually.
	/// </summary>
	private float maxDistance;

	public HackAndSlashCamera()
	{
		this.cameraTagName = "CameraTarget";
		this.distance = 1F;
		this.height = 0.5F;
		this.heightDamping = 2F;
		this.rotationDamping = 3.75F;
		this.distanceDamping = 1F;
		this.collisionDistanceDamping = 10F;
		this.collisionMargin = 0.01F;
	}

	public virtual void Awake()
	{
		this.CheckForTarget();
		if (this.target != null)
		{
			this.realDistance = Vector3.Distance(this.target.position, this.transform.position);
		}
		else
		{
			this.realDistance = this.distance;
		}
		this.maxDistance = this.distance;
	}

	public virtual void LookAt(Transform _lookAtTransform, float _lookAtTimeOut, float _lookAtSpeed)
	{
		// A new request is accepted only after the previous one has expired, and the timeout is
		// stored as given, so callers pass an absolute time.
		if (this.lookAtTimeOut < Time.time)
		{
			this.lookAtTransform = _lookAtTransform;
			this.lookAtTimeOut = _lookAtTimeOut;
			this.lookAtSpeed = _lookAtSpeed;
		}
	}

	public virtual void Update()
	{
		this.CheckForTarget();
		if (GlobalProperties.useJoystick || (!GlobalProperties.mobile))
		{
			this.CheckLookYInput();
		}
	}

	public virtual void LateUpdate()
	{
		this.UpdateCamera();
		if (this.target != null)
		{
			this.realDistance = Vector3.Distance(this.target.position, this.transform.position);
		}
		// Two seconds after the last look input, lookY eases back toward zero by a deltaTime
		// fraction each frame, about 2% at 50 frames per second.
		if (this.lookYTime <= Time.time)
		{
			this.lookY = Mathf.Lerp(this.lookY, 0, Time.deltaTime);
		}
	}

	private void CheckLookYInput()
	{
		// The dead zone widens as sensitivity drops: inputSensitivity 0.4 gives 0.5 and a dead
		// zone of 0.1, while -0.1 or lower gives 0 and an infinite dead zone.
		float _sensitivity = Mathf.Clamp01(GlobalProperties.inputSensitivity + 0.1F);
		if (Mathf.Abs(Input.GetAxis("LookY")) <= (0.05F / _sensitivity))
		{
			return;
		}
		// Full axis at sensitivity 0.5 gives 0.375, which times deltaTime 0.02 and 2.5 is about
		// 0.019 per frame.
		float _lookDelta = Mathf.Clamp((Input.GetAxis("LookY") * _sensitivity) * 0.75F, -1F, 1F) * Time.deltaTime * 2.5F;
		if (GlobalProperties.invertYLook)
		{
			_lookDelta = -_lookDelta;
		}
		this.lookY = Mathf.Clamp(this.lookY + _lookDelta, this.lookYMinLimits, this.lookYMaxLimits);
		this.lookYTime = Time.time + 2F;
	}

	public virtual void SetLookY(float lookY_)
	{
		// Adds to the current offset and holds it for two seconds, like stick input.
		this.lookY = Mathf.Clamp(this.lookY + lookY_, this.lookYMinLimits, this.lookYMaxLimits);
		this.lookYTime = Time.time + 2F;
	}

	public virtual void SetHeight(float height_)
	{
		this.height = height_;
	}

	public virtual void SetDistance(float distance_)
	{
		this.distance = distance_;
	}

	private void CheckForTarget()
	{
		// FindGameObjectWithTag only returns active objects; if none is found the old target is
		// kept even when inactive, and the search repeats every Update.
		if (this.target == null || (!target.gameObject.activeInHierarchy))
		{
			GameObject _cameraTarget = GameObject.FindGameObjectWithTag(this.cameraTagName);
			if (_cameraTarget != null)
			{
				this.target = _cameraTarget.transform;
			}
		}
	}

	public virtual void UpdateCamera()
	{
		int _layerMask = 33025;

		// While a look-at is active and there is a target, the camera moves just above the target
		// and turns toward lookAtTransform, bypassing the follow and collision logic below.
		if (this.lookAtTimeOut > Time.time && this.target != null)
		{
			Vector3 _direction = this.lookAtTransform.position - this.transform.position;
			// The camera eases toward half a unit above the target while turning toward a
			// direction measured from its position before this move.
			this.transform.position = Vector3.Lerp(this.transform.position, target.position + new Vector3(0, 0.5f, 0), Time.deltaTime * this.lookAtSpeed);
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(_direction), Time.deltaTime * this.lookAtSpeed);
		} else {
			if (this.target == null)
			{
				return;
			}
			float _wantedRotationAngle = target.eulerAngles.y;
			float _wantedHeight;
			_wantedHeight = default(float);
			float _currentRotationAngle = this.transform.eulerAngles.y;
			float _currentHeight = this.transform.position.y;
			Vector3 _direction = target.position - this.transform.position;
			_direction.y = 0;
			float _wantedDistance = _direction.magnitude;
			float _distancePercent = 1F;
			this.maxDistance = Mathf.Lerp(this.maxDistance, this.distance, Time.deltaTime);
			_currentRotationAngle = Mathf.LerpAngle(_currentRotationAngle, _wantedRotationAngle, this.rotationDamping * Time.deltaTime);
			Quaternion _currentRotation = Quaternion.Euler(0, _currentRotationAngle, 0);

			// Each linecast starts this far ahead of the near plane, at least 0.1, and ends twice
			// the near clip distance behind it, covering the space from near the target back past
			// the camera.
			float _from = Mathf.Clamp(_wantedDistance - this.camera.nearClipPlane, 0.1f, _wantedDistance);
			Vector3 _nextVector = this.transform.forward * _from;
			Vector3 _offsetPrevVector = 2f * this.transform.forward * this.camera.nearClipPlane;

			RaycastHit _topRightHit;
			Vector3 _topRightVector = this.camera.ViewportToWorldPoint(new Vector3(1f + this.collisionMargin, 1f + this.collisionMargin, this.camera.nearClipPlane)) + _nextVector;
			Vector3 _topRightPrevVector = this.camera.ViewportToWorldPoint(new Vector3(1f + this.collisionMargin, 1f + this.collisionMargin, this.camera.nearClipPlane)) - _offsetPrevVector;
			bool _didHitTopRight = Physics.Linecast(_topRightVector, _topRightPrevVector, out _topRightHit, _layerMask);

			RaycastHit _bottomRightHit;
			Vector3 _bottomRightVector = this.camera.ViewportToWorldPoint(new Vector3(1f + this.collisionMargin, -this.collisionMargin, this.camera.nearClipPlane)) + _nextVector;
			Vector3 _bottomRightPrevVector = this.camera.ViewportToWorldPoint(new Vector3(1f + this.collisionMargin, -this.collisionMargin, this.camera.nearClipPlane)) - _offsetPrevVector;
			bool _didHitBottomRight = Physics.Linecast(_bottomRightVector, _bottomRightPrevVector, out _bottomRightHit, _layerMask);

			RaycastHit _topLeftHit;
			Vector3 _topLeftVector = this.camera.ViewportToWorldPoint(new Vector3(-this.collisionMargin, 1f + this.collisionMargin, this.camera.nearClipPlane)) + _nextVector;
			Vector3 _topLeftPrevVector = this.camera.ViewportToWorldPoint(new Vector3(-this.collisionMargin, 1f + this.collisionMargin, this.camera.nearClipPlane)) - _offsetPrevVector;
			bool _didHitTopLeft = Physics.Linecast(_topLeftVector, _topLeftPrevVector, out _topLeftHit, _layerMask);

			RaycastHit _bottomLeftHit;
			Vector3 _bottomLeftVector = this.camera.ViewportToWorldPoint(new Vector3(-this.collisionMargin, -this.collisionMargin, this.camera.nearClipPlane)) + _nextVector;
			Vector3 _bottomLeftPrevVector = this.camera.ViewportToWorldPoint(new Vector3(-this.collisionMargin, -this.collisionMargin, this.camera.nearClipPlane)) - _offsetPrevVector;
			bool _didHitBottomLeft = Physics.Linecast(_bottomLeftVector, _bottomLeftPrevVector, out _bottomLeftHit, _layerMask);

			Debug.DrawLine(_topRightVector, _topRightPrevVector, !_didHitTopRight ? Color.green : Color.red);
			Debug.DrawLine(_bottomRightVector, _bottomRightPrevVector, !_didHitBottomRight ? Color.green : Color.red);
			Debug.DrawLine(_topLeftVector, _topLeftPrevVector, !_didHitTopLeft ? Color.green : Color.red);
			Debug.DrawLine(_bottomLeftVector, _bottomLeftPrevVector, !_didHitBottomLeft ? Color.green : Color.red);

			if (_didHitTopRight || _didHitBottomRight || _didHitTopLeft || _didHitBottomLeft)
			{
				// Missed corners count as infinity, so the nearest real hit wins; the distance is
				// measured from the target-side start of the line.
				float _cameraDistance = Mathf.Min(new float[] { (!_didHitTopRight ? float.PositiveInfinity : _topRightHit.distance), (!_didHitBottomRight ? float.PositiveInfinity : _bottomRightHit.distance), (!_didHitTopLeft ? float.PositiveInfinity : _topLeftHit.distance), (!_didHitBottomLeft ? float.PositiveInfinity : _bottomLeftHit.distance) });

				_cameraDistance = Mathf.Clamp(_cameraDistance, 0.05f, this.maxDistance);
				// The height offset scales by the same ratio: a wanted distance of 4 and a hit at
				// 2 halve height plus lookY.
				_distancePercent = _cameraDistance / _wantedDistance;
				// Pulling in uses the faster collisionDistanceDamping, 10 by default or a fifth of
				// the gap per frame at deltaTime 0.02; moving out uses distanceDamping.
				if (!(_wantedDistance < _cameraDistance))
				{
					_wantedDistance = Mathf.Lerp(_wantedDistance, _cameraDistance, this.collisionDistanceDamping * Time.deltaTime);
				}
				else
				{
					_wantedDistance = Mathf.Lerp(_wantedDistance, _cameraDistance, this.distanceDamping * Time.deltaTime);
				}
			}
			else
			{
				_wantedDistance = Mathf.Lerp(_wantedDistance, this.maxDistance, this.distanceDamping * Time.deltaTime);
			}
			_wantedHeight = target.position.y + (this.height + this.lookY) * _distancePercent;
			_currentHeight = Mathf.Lerp(_currentHeight, _wantedHeight, this.heightDamping * Time.deltaTime);
			// Position is rebuilt from the target: step back along the eased yaw by the wanted
			// distance, then replace Y with the eased height before aiming at the target.
			this.transform.position = target.position;
			this.transform.position -= _currentRotation * Vector3.forward * _wantedDistance;
			this.transform.position = new Vector3(this.transform.position.x, _currentHeight, this.transform.position.z);
			this.transform.LookAt(target);
		}
	}
}
