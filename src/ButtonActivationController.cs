/*
 * Locks or unlocks the scene's MenuController when one chosen trigger fires: Awake, Start, a
 * click, a trigger enter or exit by a tagged collider, enable, disable or destroy. Each handler
 * acts only when @event names it. It then acts at once, or starts ParallelExecution to act after
 * wait seconds when wait is positive. setToLocked picks Lock or Unlock on both paths.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ButtonActivationController : MonoBehaviour {
	private MenuController menuController;
	public bool setToLocked = true;
	public ActivationEvent @event = ActivationEvent.OnClick;
	public string colliderTag = "Player";
	public float wait;

	public void Awake() {
		// The controller is found by object name in Awake, and every later path calls through this
		// reference. Unity runs Awake before OnEnable and Start, so those handlers see it already
		// set.
		menuController = GameObject.Find("MenuController").GetComponent<MenuController>();

		if (@event == ActivationEvent.Awake) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	public void Start () {
		if (@event == ActivationEvent.Start) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	public void OnClick () {
		if (@event == ActivationEvent.OnClick) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	public void OnTriggerEnter (Collider other) {
		// Colliders whose tag differs from colliderTag are ignored, so by default only an object
		// tagged Player causes the change.
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag)) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	public void OnTriggerExit (Collider other) {
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag)) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	public void OnEnable () {
		if (@event == ActivationEvent.OnEnable) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	public void OnDisable () {
		if (@event == ActivationEvent.OnDisable) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	public void OnDestroy () {
		if (@event == ActivationEvent.OnDestroy) {
			if (wait > 0) StartCoroutine(ParallelExecution());
			else if (setToLocked) this.LockMenuController();
			else this.UnlockMenuController();
		}
	}

	private IEnumerator ParallelExecution() {
		// setToLocked is read after the wait, so changing it during the wait changes the outcome.
		yield return new WaitForSeconds(wait);
		if (setToLocked) this.LockMenuController();
		else this.UnlockMenuController();
	}

	public void LockMenuController() {
		this.menuController.Lock();
	}

	public void UnlockMenuController() {
		this.menuController.Unlock();
	}
}
