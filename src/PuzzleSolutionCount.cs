/*
 * Shows a localized label followed by the controller's solved count over its number of solution
 * colliders, such as "label: 2 / 3", and rebuilds it only when the count changes or the language
 * text is reloaded.
 */
using System;
using UnityEngine;

[Serializable]
public class PuzzleSolutionCount : MonoBehaviour
{
    public PuzzleController puzzleController;

    public GUIText textGUI;

    public int textId;

    private string textI18n;

    private int lastSolutionsDone;

    public PuzzleSolutionCount() {
        // -1 never equals a real count, so the first FixedUpdate always writes the label.
        this.lastSolutionsDone = -1;
    }

    public virtual void Awake() {
        // Missing references turn the whole object off instead of failing every physics step.
        if (this.puzzleController == null || this.textGUI == null) {
            this.gameObject.SetActive(false);
        } else {
            I18nTextLoader.AddListener(this.gameObject);
        }
    }

    public virtual void FixedUpdate() {
        // The label is rebuilt only when the controller's count has changed since the last write.
        if (this.lastSolutionsDone != this.puzzleController.solutionsDone) {
            this.textGUI.text = this.textI18n + ": " + this.puzzleController.solutionsDone
                + " / " + this.puzzleController.checkSolutions.Length;
            this.lastSolutionsDone = this.puzzleController.solutionsDone;
        }
    }

    public virtual void Start() {
        this.CheckLang();
    }

    public virtual void OnEnable() {
        this.CheckLang();
    }

    public virtual void LangUpdated() {
        this.CheckLang();
    }

    private void CheckLang() {
        // A negative textId skips localization and leaves the prefix text as it was.
        if (0 <= this.textId) {
            this.textI18n = I18nTextLoader.GetI18nText(this.textId);
            // The label is rebuilt in the next FixedUpdate with this text.
            this.lastSolutionsDone = -1;
        }
    }
}
