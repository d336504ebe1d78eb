/*
 * Turns a wheel in fixed steps about its local X axis while its puzzle is active, driven by the
 * vertical input axis or by vertical drag. Update eases toward the target rotation, and swaps to
 * the puzzle camera while the controller reports started and the entry collider confirms. It polls
 * input only after the previous step has finished. Each step moves an index through wheelLetters
 * and writes that letter into helpText at helpTextLetterPos. mockCollision.confirm reports whether
 * the wheel is within one degree of correctRotation.
 */
using System;
using UnityEngine;

[Serializable]
public class Puzzle6Wheel : MonoBehaviour
{
    private Vector2 curTouchPosition;

    private Vector2 lastTouchPosition;

    public string rotateInputAxis;

    public Camera cam;

    public Camera mainCamera;

    public float rotationAngle;

    public float timeInterval;

    public float delayKbd;

    public float delayTouch;

    public float sensibilityKbd;

    public float sensibilityTouch;

    private float delayKbdAcc;

    private float delayTouchAcc;

    private Quaternion wantedRotation;

    private float beginTime;

    private float endTime;

    public float correctRotation;

    public ConfirmCollision enterPuzzleCollision;

    public PuzzleController puzzleController;

    public ConfirmCollision mockCollision;

    public GUIText helpText;

    public int helpTextLetterPos;

    public string wheelLetters;

    public int curWheelLetterIdx;

    private bool started;

    public Puzzle6Wheel() {
        this.rotateInputAxis = "Vertical";
        this.rotationAngle = 60f;
        this.delayKbd = 0.01f;
        this.delayTouch = 0.01f;
        this.sensibilityKbd = 0.01f;
        this.sensibilityTouch = 0.001f;
        // A negative end time keeps Update's easing branch idle until the first Rotate call.
        this.endTime = -1;
    }

    public virtual void Awake() {
        this.curTouchPosition = (Vector2) this.transform.localPosition;
        this.lastTouchPosition = this.curTouchPosition;
    }

    public virtual void Start() {
        this.wantedRotation = this.transform.localRotation;
    }

    public virtual void Update() {
        if (this.endTime >= Time.time) {
            // The factor is elapsed time over remaining time, so it grows quickly: with a 0.5 s
            // interval it reaches 1 at 0.25 s, and Lerp clamps anything above that.
            this.transform.localRotation = Quaternion.Lerp(
                this.transform.localRotation, this.wantedRotation, (Time.time - this.beginTime)
                / (this.endTime - Time.time));
        } else if (this.started) {
            // Once the interval ends, the wheel snaps exactly onto the target so easing drift
            // cannot build up over many steps.
            this.transform.localRotation = this.wantedRotation;
        }
        if (this.puzzleController.IsStarted() && this.enterPuzzleCollision.confirm) {
            this.started = true;
            this.mainCamera.gameObject.SetActive(false);
            this.cam.gameObject.SetActive(true);
            // Input is ignored during a step, so a held key or drag cannot stack new targets onto
            // a turn that is still running.
            if (this.endTime < Time.time) {
                this.CheckKeyAxisInput();
                this.CheckTouchInput();
            }
        } else if (this.started) {
            this.cam.gameObject.SetActive(false);
            this.mainCamera.gameObject.SetActive(true);
            this.started = false;
        }
        // The wheel counts as correct within 1 degree, so float error left from many 60 degree
        // steps still matches.
        this.mockCollision.confirm = !(
            Quaternion.Angle(
                this.transform.localRotation, Quaternion.Euler(this.correctRotation, 0, 0)) > 1f);
    }

    private void CheckKeyAxisInput() {
        float axis = Input.GetAxis(this.rotateInputAxis);
        // The axis is acted on only once more than delayKbd seconds have built up; every poll that
        // acts, or finds the axis idle, starts the wait again.
        if (this.delayKbdAcc <= this.delayKbd) {
            this.delayKbdAcc += Time.deltaTime;
            return;
        }
        if (this.sensibilityKbd <= Mathf.Abs(axis)) {
            // The axis sign is negated, so a positive axis value turns the wheel by a negative
            // angle.
            this.Rotate((int) Mathf.Sign(-axis));
        }
        this.delayKbdAcc = 0;
    }

    private void CheckTouchInput() {
        if (this.delayTouchAcc <= this.delayTouch) {
            this.delayTouchAcc += Time.deltaTime;
            return;
        }
        // The distance is positive when the drag moved down, because the previous y is then larger
        // than the current y.
        float distance = this.lastTouchPosition.y - this.curTouchPosition.y;
        if (this.sensibilityTouch <= Mathf.Abs(distance)) {
            this.Rotate((int) Mathf.Sign(distance));
        }
        this.delayTouchAcc = 0;
        // The baseline updates only when a poll is taken, so the drag is measured over the whole
        // delay window rather than one frame.
        this.lastTouchPosition = this.curTouchPosition;
    }

    private void Rotate(int direction) {
        // The step is applied to the current rotation, so each call turns the wheel one more
        // rotationAngle from where it is now.
        this.wantedRotation = this.transform.localRotation
            * Quaternion.Euler(this.rotationAngle * direction, 0, 0);
        this.beginTime = Time.time;
        this.endTime = this.beginTime + this.timeInterval;
        if (direction == 0) {
            return;
        }
        // The letter index moves by the same direction as the wheel, passed through
        // Utils.CheckIndex with the letter count.
        this.curWheelLetterIdx = Utils.CheckIndex(
            this.curWheelLetterIdx + direction, this.wheelLetters.Length);
        // This swaps the single character at helpTextLetterPos for the new wheel letter and leaves
        // the text's length unchanged.
        this.helpText.text = this.helpText.text.Remove(this.helpTextLetterPos, 1);
        this.helpText.text = this.helpText.text.Insert(
            this.helpTextLetterPos, this.wheelLetters.Substring(this.curWheelLetterIdx, 1));
    }

    /// <summary>
    /// A new press sets both positions to the same point, so the press itself produces no drag
    /// distance.
    /// </summary>
    public virtual void OnClick(Vector2 touchPosition) {
        this.curTouchPosition = touchPosition;
        this.lastTouchPosition = this.curTouchPosition;
    }

    public virtual void OnDrag(Vector2 touchPosition) {
        this.curTouchPosition = touchPosition;
    }
}
