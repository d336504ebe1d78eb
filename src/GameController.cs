using UnityEngine;

/// <summary>
/// Sits on the object named and tagged "GameController", beside SceneLoader and PauseMenuWindow.
/// Holds the current near-camera area and puzzle, and turns "Cancel" into leaving the puzzle or
/// opening the pause menu.
/// </summary>
[System.Serializable]
public class GameController : MonoBehaviour {
	private NearCameraArea nearCameraArea;
	private PuzzleController puzzleController;

	private PauseMenuWindow pauseMenuWindow;
	private PlayerController player;
	private HackAndSlashCamera hackAndSlashCamera;
	// The camera's own height and distance, given back when the player is in no near-camera area.
	private float cameraHeight;
	private float cameraDistance;
	private bool paused;

	public virtual void Awake() {
		pauseMenuWindow = this.GetComponent<PauseMenuWindow>();
		GameObject playerGO = GameObject.FindWithTag("Player");
		if (playerGO != null) player = playerGO.GetComponent<PlayerController>();
		if (Camera.main != null) hackAndSlashCamera = Camera.main.GetComponent<HackAndSlashCamera>();
		if (hackAndSlashCamera != null) {
			cameraHeight = hackAndSlashCamera.height;
			cameraDistance = hackAndSlashCamera.distance;
		}
	}

	public virtual void Update() {
		// The menu's own Confirm and buttons hide it; the game runs on once it is hidden.
		if (paused && !pauseMenuWindow.show) {
			paused = false;
			Time.timeScale = 1;
		}

		// While the menu is shown, "Cancel" belongs to it (back a panel).
		if (Input.GetButtonDown("Cancel") && !paused) {
			if (puzzleController != null) {
				// PuzzleController takes a null puzzle as the player having left.
				SetPuzzleController(null);
			} else if (pauseMenuWindow != null && !pauseMenuWindow.show) {
				pauseMenuWindow.Show();
				paused = true;
				Time.timeScale = 0;
			}
		}

		if (hackAndSlashCamera != null) {
			if (nearCameraArea == null) {
				hackAndSlashCamera.SetHeight(cameraHeight);
				hackAndSlashCamera.SetDistance(cameraDistance);
			} else if (player != null && player.running) {
				hackAndSlashCamera.SetHeight(nearCameraArea.runHeight);
				hackAndSlashCamera.SetDistance(nearCameraArea.runDistance);
			} else {
				hackAndSlashCamera.SetHeight(nearCameraArea.walkHeight);
				hackAndSlashCamera.SetDistance(nearCameraArea.walkDistance);
			}
		}
	}

	// The debug panel loads a level straight from the paused menu; the next level must not start
	// frozen.
	public virtual void OnDestroy() {
		if (paused) Time.timeScale = 1;
	}

	public virtual NearCameraArea GetNearCameraArea() {
		return nearCameraArea;
	}

	public virtual void SetNearCameraArea(NearCameraArea area) {
		nearCameraArea = area;
	}

	public virtual PuzzleController GetPuzzleController() {
		return puzzleController;
	}

	public virtual void SetPuzzleController(PuzzleController puzzle) {
		puzzleController = puzzle;
	}
}
