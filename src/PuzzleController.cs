/*
 * Tracks one puzzle's state: it is entered when any entry collider confirms, and solved when every
 * solution collider confirms. Update samples the solutions first. On a rising edge of the entry
 * check it enables enterScript, disables leaveScript and registers itself with the GameController.
 * Once solved, it enables solvedScript, turns off the other two scripts, clears the
 * GameController's puzzle and disables itself. While unsolved, a cleared GameController puzzle
 * switches back to leaveScript. solutionsDone is public so progress can be displayed.
 */
using System;
using UnityEngine;

[Serializable]
public class PuzzleController : MonoBehaviour
{
    private GameController gameController;

    private VirtualJoystick virtualJoystick;

    public MonoBehaviour enterScript;

    public MonoBehaviour leaveScript;

    public MonoBehaviour solvedScript;

    public ConfirmCollision[] checkSolutions;

    public ConfirmCollision[] checkEnterCollision;

    private bool solved;

    private bool started;

    private bool checkEnter;

    public int solutionsDone;

    public PuzzleController() {
    }

    /// <summary>
    /// Both lookups need scene objects with exactly these names, each carrying the matching
    /// component.
    /// </summary>
    public virtual void Awake() {
        GameObject controller = GameObject.Find("GameController");
        this.gameController = controller.GetComponent<GameController>();
        GameObject joystick = GameObject.Find("VirtualJoystick");
        this.virtualJoystick = joystick.GetComponent<VirtualJoystick>();
    }

    public virtual void Update() {
        // A null or empty solution list never solves the puzzle, and once solved is set, this code
        // never clears it.
        if (this.checkSolutions != null && 0 < this.checkSolutions.Length
            && this.CheckSolutions()) {
            this.solved = true;
        }
        // Entering acts only when the check flips from false to true, so standing inside a
        // collider does not register the puzzle again every frame.
        if (this.checkEnter != this.CheckEnterPuzzleColliders()) {
            this.checkEnter = this.CheckEnterPuzzleColliders();
            if (this.checkEnter) {
                this.CheckEnterPuzzle();
            }
        }
        if (this.solved) {
            this.started = false;
            if (this.solvedScript != null) {
                this.solvedScript.enabled = true;
            }
            if (this.enterScript != null) {
                this.enterScript.enabled = false;
            }
            if (this.leaveScript != null) {
                this.leaveScript.enabled = false;
            }
            this.gameController.SetPuzzleController(null);
            this.enabled = false;
        } else if (this.gameController.GetPuzzleController() == null) {
            this.started = false;
            if (this.enterScript != null) {
                this.enterScript.enabled = false;
            }
            if (this.leaveScript != null) {
                this.leaveScript.enabled = true;
            }
        }
    }

    private void CheckEnterPuzzle() {
        // A solved puzzle cannot be entered again.
        if (this.solved) {
            return;
        }
        this.started = true;
        if (this.leaveScript != null) {
            this.leaveScript.enabled = false;
        }
        if (this.enterScript != null) {
            this.enterScript.enabled = true;
        }
        this.gameController.SetPuzzleController(this);
    }

    private bool CheckEnterPuzzleColliders()
    {
        if (this.checkEnterCollision != null) {
            for (int i = 0; i < this.checkEnterCollision.Length; i++) {
                if (this.checkEnterCollision[i].confirm) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Every entry is checked without stopping early, so the count is always complete: with three
    /// colliders and two confirmed, solutionsDone is 2 and the result is false.
    /// </summary>
    private bool CheckSolutions()
    {
        bool confirm = true;
        this.solutionsDone = 0;
        for (int i = 0; i < this.checkSolutions.Length; i++) {
            if (this.checkSolutions[i].confirm) {
                this.solutionsDone++;
            }
            confirm = confirm && this.checkSolutions[i].confirm;
        }
        return confirm;
    }

    public virtual bool IsStarted() {
        return this.started;
    }
}
