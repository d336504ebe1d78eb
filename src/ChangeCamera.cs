/*
 * When a Player-tagged collider enters, switches the view from the MainCamera-tagged camera to
 * localCamera for waitTimeSeconds, optionally freezing the player's control, then switches back.
 * The locked flag blocks another run until the player leaves, and repeat together with activated
 * limits it to a single run.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeCamera : MonoBehaviour
{
    private Camera mainCamera;

    public Camera localCamera;

    private PlayerController playerController;

    public float waitTimeSeconds;

    public bool lockPlayer;

    public bool autoDestroy;

    public bool repeat = true;

    private bool activated;

    private bool locked;

    public virtual void Awake()
    {
        // The main camera is found by tag once, here.
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // Re-entry is ignored until the player exits; with repeat off only the first entry passes,
        // since Activate sets activated.
        if (other.CompareTag("Player") && !locked)
            if (repeat || !repeat && !activated)
            {
                locked = true;
                StartCoroutine(Activate(other.gameObject));
            }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            locked = false;
        }
    }

    private System.Collections.IEnumerator Activate(GameObject player)
    {
        activated = true;
        mainCamera.enabled = false;
        localCamera.gameObject.SetActive(true);
        if (lockPlayer)
        {
            playerController = player.GetComponent<PlayerController>();
            playerController.isControllable = false;
        }

        yield return new WaitForSeconds(waitTimeSeconds);
        localCamera.gameObject.SetActive(false);
        mainCamera.enabled = true;
        if (lockPlayer)
            playerController.isControllable = true;
        // Destruction waits one more second after the cameras and control are restored.
        yield return new WaitForSeconds(1);
        if (autoDestroy)
            UnityEngine.Object.Destroy(gameObject);
    }
}
