/*
 * Moves this object between waypoint transforms by making the chosen waypoint its parent and
 * easing its local position to zero. Input comes from the vertical axis, or from a drag whose
 * change in distance from relativeCenter, in camera world space, picks the direction. MoveForward
 * accepts a waypoint only if it faces nearly the same way as the current one, is not locked by
 * locker, lies in the requested direction, and has a clear line on layer 0. A new move is
 * considered only after the previous ease has ended.
 */
using System;
using UnityEngine;

[Serializable]
public class PuzzleMoveThruWaypoints : MonoBehaviour
{
    public Vector2 relativeCenter;

    public Transform[] wayPoints;

    public Camera cam;

    public float timeInterval;

    public string moveInputAxis;

    public Puzzle4Locker locker;

    private float beginTime;

    private float endTime;

    private Transform curWayPoint;

    private Vector2 curTouchPosition;

    private Vector2 lastTouchPosition;

    public float delayKbd;

    public float delayTouch;

    public float sensibilityKbd;

    public float sensibilityTouch;

    private float delayKbdAcc;

    private float delayTouchAcc;

    public PuzzleMoveThruWaypoints() {
        this.moveInputAxis = "Vertical";
        this.endTime = -1;
        this.delayKbd = 0.01f;
        this.delayTouch = 0.01f;
        this.sensibilityKbd = 0.01f;
        this.sensibilityTouch = 0.001f;
    }

    public virtual void Awake() {
        // wayPoints needs at least one entry, and the first one is the starting parent.
        this.curWayPoint = this.wayPoints[0];
        this.transform.parent = this.curWayPoint;
    }

    public virtual void Update() {
        if (this.endTime >= Time.time) {
            // As elapsed time over remaining time, the factor reaches 1 halfway through the
            // interval, and Lerp clamps it after that.
            this.transform.localPosition = Vector3.Lerp(
                this.transform.localPosition, Vector3.zero, (Time.time - this.beginTime)
                / (this.endTime - Time.time));
        } else {
            // Between moves the object stays pinned on its parent waypoint, and input is polled
            // every frame.
            this.transform.localPosition = Vector3.zero;
            this.CheckKeyAxisInput();
            this.CheckTouchInput();
        }
    }

    private void CheckKeyAxisInput() {
        float axis = Input.GetAxis(this.moveInputAxis);
        if (this.delayKbdAcc <= this.delayKbd) {
            this.delayKbdAcc += Time.deltaTime;
            return;
        }
        if (this.sensibilityKbd <= Mathf.Abs(axis)) {
            this.MoveForward((int) Mathf.Sign(-axis));
        }
        this.delayKbdAcc = 0;
    }

    private void CheckTouchInput() {
        if (this.delayTouchAcc <= this.delayTouch) {
            this.delayTouchAcc += Time.deltaTime;
            return;
        }
        // Positive when the touch has moved closer to relativeCenter, because only the change in
        // distance from the centre matters, not the drag's direction.
        float distance = this.lastTouchPosition.magnitude - this.curTouchPosition.magnitude;
        if (this.sensibilityTouch <= Mathf.Abs(distance)) {
            this.MoveForward((int) Mathf.Sign(distance));
        }
        this.delayTouchAcc = 0;
        this.lastTouchPosition = this.curTouchPosition;
    }

    public virtual void OnClick(Vector2 touchPosition) {
        // Touches are stored in world space relative to relativeCenter, and both positions are set
        // so a fresh press adds no distance.
        this.curTouchPosition = this.lastTouchPosition = (Vector2) (
            this.cam.ScreenToWorldPoint((Vector3) touchPosition) - (Vector3) this.relativeCenter);
    }

    public virtual void OnDrag(Vector2 touchPosition) {
        this.curTouchPosition = (Vector2) (
            this.cam.ScreenToWorldPoint((Vector3) touchPosition) - (Vector3) this.relativeCenter);
    }

    private void MoveForward(int direction) {
        // relativeCenter is put on the current waypoint's depth, so distances compare positions in
        // that plane.
        Vector3 newPosition = (Vector3) this.relativeCenter;
        newPosition.z = this.curWayPoint.transform.position.z;
        float currentDistance = Vector3.Distance(
            newPosition, this.curWayPoint.transform.position);
        for (int i = 0; i < this.wayPoints.Length; i++) {
            Transform waypoint = this.wayPoints[i];
            if (waypoint != this.transform.parent) {
                float forwardAlignment = Vector3.Dot(
                    this.transform.parent.forward, waypoint.forward);
                // A dot product of at least 0.9975 means the two forward directions differ by
                // about 4 degrees or less.
                if (forwardAlignment < 0.9975f) {
                    continue;
                }
                if (this.locker != null && this.locker.IsKeyPosLocked(waypoint)) {
                    continue;
                }
                // +1 when the candidate is closer to the centre than the current waypoint
                // (Mathf.Sign of 0 is also 1), and -1 when it is farther; it must match the
                // requested direction.
                float stepDirection = Mathf.Sign(
                    currentDistance - Vector3.Distance(newPosition, waypoint.transform.position));
                if (stepDirection != direction) {
                    continue;
                }
                // A mask of 1 tests only the Default layer, so any Default collider between the
                // two waypoints blocks the move.
                int layerMask = 1;
                if (Physics.Linecast(
                        this.transform.parent.position, waypoint.position, layerMask)) {
                    continue;
                }
                this.beginTime = Time.time;
                this.endTime = this.beginTime + this.timeInterval;
                // The first waypoint in array order that passes every test wins, and the loop
                // stops there.
                this.curWayPoint = waypoint;
                this.transform.parent = waypoint;
                // This discards the drag that caused the move, so the next touch poll measures
                // from a clean baseline.
                this.curTouchPosition = this.lastTouchPosition;
                break;
            }
        }
    }
}
