/*
 * Runs an ordered chain of objectives and checks only the current one each frame. An objective
 * completes when any of its eventInputs reports done through a ConfirmCollision, ConfirmAttack,
 * ConfirmBlock, NextFrame or FadeInOutScene it carries. Completion shows the objective's text,
 * sets player control from lockPlayer, advances the index, and activates or deactivates its listed
 * objects. An objective whose inputMode doesn't match the current input settings is skipped. The
 * objective text then moves toward objectiveTextEndPosition for objectiveTextInterval seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class Objective {
    public string name;                    
    public int textId = -1;                     
    public bool lockPlayer;
    public GameObject[] eventInputs;
    public GameObject[] enableObjects;
    public GameObject[] disableObjects;
    public InputMode inputMode = InputMode.All;
}

[Serializable]
public class Objectives : MonoBehaviour
{
    public Objective[] objectives;
    public int currentObjectiveNumber;
    public Vector3 objectiveTextStartPosition;
    public Vector3 objectiveTextEndPosition;
    public float objectiveTextInterval;
    private GUIText curObjText;
    private PlayerController playerController;
    private float objectiveTextShowBeginTime = -1;
    private float objectiveTextShowEndTime = -1;
    private int curTextId = -1;
    
    public virtual void Awake() {
        var objectiveTextObject = GameObject.Find("CurrentObjective");
        if(objectiveTextObject != null)
            curObjText = objectiveTextObject.GetComponent<GUIText>();
        
        playerController = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }
    
    public virtual void Update() {
        CheckObjectives();
        UpdateObjectiveText();
    }

    private void CheckObjectives()
    {
        var isComplete = false;
        if(currentObjectiveNumber < objectives.Length)
        {
            var curObj = objectives[currentObjectiveNumber];
            // An objective not meant for the current input mode is skipped without running its
            // effects, one skip per frame.
            if(CheckInputMode(curObj.inputMode)) {
                for (var i = 0; i < curObj.eventInputs.Length; i++)
                {
                    GameObject eventInput = curObj.eventInputs[i];
                    // Only the first matching component type on each input is read, in this order;
                    // an input with none of them never completes.
                    if(eventInput.GetComponent<ConfirmCollision>() != null)
                        isComplete = eventInput.GetComponent<ConfirmCollision>().confirm;
                    else if(eventInput.GetComponent<ConfirmAttack>() != null)
                        isComplete = eventInput.GetComponent<ConfirmAttack>().confirm;
                    else if(eventInput.GetComponent<ConfirmBlock>() != null)
                        isComplete = eventInput.GetComponent<ConfirmBlock>().confirm;
                    else if(eventInput.GetComponent<NextFrame>() != null)
                        isComplete = eventInput.GetComponent<NextFrame>().finished;
                    else if(eventInput.GetComponent<FadeInOutScene>() != null)
                        isComplete = eventInput.GetComponent<FadeInOutScene>().finished;
                    else
                        isComplete = false;
                    
                    // Any single confirmed input completes the objective, and the break makes its
                    // effects run once.
                    if(isComplete)
                    {
                        ShowNewObjective(curObj.textId);
                        playerController.isControllable = !curObj.lockPlayer;
                        currentObjectiveNumber++;
                        for (var j = 0; j < curObj.enableObjects.Length; j++)
                        {
                            var enableObject = curObj.enableObjects[j];
                            enableObject.SetActive(true);
                        }
                        for (var j = 0; j < curObj.disableObjects.Length; j++)
                        {
                            var disableObject = curObj.disableObjects[j];
                            disableObject.SetActive(false);
                        }
                        break;
                    }
                }
            }
            else
                currentObjectiveNumber++;
        }
        else if(curObjText != null)
            curObjText.text = string.Empty;
    }
    
    /// <summary>
    /// All always matches. Joystick needs only the joystick flag, Touch needs mobile without a
    /// joystick, TouchWithNavSys needs mobile with the nav system on, and KeyboardAndMouse needs
    /// neither mobile nor a joystick.
    /// </summary>
    private bool CheckInputMode(InputMode inputMode) {
        return (inputMode == InputMode.All
                || (inputMode == InputMode.Joystick && GlobalProperties.useJoystick)
                || (inputMode == InputMode.TouchWithNavSys && GlobalProperties.mobile && GlobalProperties.useNavSys)
                || (inputMode == InputMode.Touch && GlobalProperties.mobile && !GlobalProperties.useJoystick)
                || (inputMode == InputMode.KeyboardAndMouse && !GlobalProperties.mobile && !GlobalProperties.useJoystick));
    }
    
    private void ShowNewObjective(int textId) {
        if(curObjText != null) {
            if(textId >= 0) {
                // The slide restarts only for a new text id; repeating the same id just refreshes
                // the localized text in place.
                if(textId != curTextId) {
                    curObjText.transform.localPosition = objectiveTextStartPosition;
                    objectiveTextShowBeginTime = Time.time;
                    objectiveTextShowEndTime = Time.time + objectiveTextInterval;
                    curTextId = textId;
                }
                curObjText.text = I18nTextLoader.GetI18nText(textId);
            }
            else
                curObjText.text = string.Empty;
        }
    }
    
    private void UpdateObjectiveText() {
        // Runs while the show window lasts, and the lerp factor grows as the window closes. For
        // example, 1 s into a 2 s window it is 1 / 1 = 1, so the text reaches the end position by
        // mid-interval.
        if(objectiveTextShowEndTime >= Time.time)
            curObjText.transform.localPosition = Vector3.Lerp(curObjText.transform.localPosition, objectiveTextEndPosition, (Time.time - objectiveTextShowBeginTime) / (objectiveTextShowEndTime - Time.time));
    }
}
