/*
 * Checks the third-person camera and two zones that affect it. The camera follows a CameraTarget
 * and is pulled in front of walls, and it waits when no target exists. LookAt requests and the
 * LookY limit are also checked. A ChangeCamera zone shows a local camera once, and a
 * NearCameraArea changes the camera's height and distance. Camera() gives every case a
 * MainCamera-tagged camera with distance 3 and height 1.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 15: camera follow, collision and camera switching.
public class CameraTests : PlayerScene
{
	static HackAndSlashCamera Camera(Vector3 position)
	{
		GameObject go = Make("Camera", position, "MainCamera");
		Host.Add<Camera>(go);
		HackAndSlashCamera c = Host.Add<HackAndSlashCamera>(go);
		c.distance = 3f;
		c.height = 1f;
		return c;
	}

	[Fact]
	public void TheCameraFollowsBehindItsTargetAndIsPulledInFrontOfAWall()
	{
		HackAndSlashCamera cam = Camera(new Vector3(0f, 3f, -4f));
		Make("Target", default, "CameraTarget");
		Transform billboard = Host.Add<CameraFacingBillboard>(Make("Sign", new Vector3(2f, 0f, 0f))).transform;
		// With the target at the origin, 3 s of following settles the camera 3 m behind it and 1 m
		// up, at (0, 1, -3), looking at the target. The billboard turns its forward toward the
		// camera.
		Host.Run(3f);
		Vector3 p = cam.transform.position;
		Assert.Equal(0f, p.x, 2);
		Assert.Equal(1f, p.y, 1);
		Assert.Equal(-3f, p.z, 1);
		Assert.True(Vector3.Angle(cam.transform.forward, -p) < 0.5f);
		Assert.True(Vector3.Angle(billboard.forward, p - billboard.position) < 0.5f);
		// The wall spans z -2.1 to -1.9, between the camera and the target, so the camera must end
		// up on the target's side of it.
		Host.Box(Make("Wall", new Vector3(0f, 1f, -2f)), new Vector3(4f, 4f, 0.2f));
		Host.Run(1f);
		Assert.InRange(cam.transform.position.z, -1.9f, -1f);
	}

	[Fact]
	public void WithoutATargetTheCameraWaitsAndALookAtIsNotReplaced()
	{
		HackAndSlashCamera cam = Camera(new Vector3(0f, 3f, -4f));
		Host.Run(0.5f);
		// With no CameraTarget, the camera has not moved at all.
		Assert.Equal(new Vector3(0f, 3f, -4f), cam.transform.position);
		GameObject target = Make("Target", default, "CameraTarget");
		Transform left = Make("Left", new Vector3(-5f, 0.5f, 0f)).transform, right = Make("Right", new Vector3(5f, 0.5f, 0f)).transform;
		Host.Step();
		cam.LookAt(left, Time.time + 2f, 5f);
		// Both requests end at the same time. After 1.5 s the camera still faces left, so the
		// second request did not replace the first.
		cam.LookAt(right, Time.time + 2f, 5f);
		Host.Run(1.5f);
		Assert.True(Vector3.Angle(cam.transform.forward, left.position - cam.transform.position) < 5f);
		Assert.Equal(0.5f, cam.transform.position.y, 1);
	}

	[Theory]
	[InlineData(0f, 1f)]
	[InlineData(1f, 2f)]
	public void LookYRaisesTheCameraOnlyWithinItsLimits(float limit, float height)
	{
		HackAndSlashCamera cam = Camera(new Vector3(0f, 1f, -3f));
		cam.lookYMaxLimits = limit;
		Make("Target", default, "CameraTarget");
		Host.SetAxis("LookY", 1f);
		Host.Run(3f);
		Assert.Equal(height, cam.transform.position.y, 1);
	}

	[Fact]
	public void ChangeCameraShowsItsCameraOnceAndHoldsThePlayer()
	{
		Player(new Vector3(0f, 1f, 0f));
		HackAndSlashCamera cam = Camera(new Vector3(0f, 2f, -3f));
		GameObject zone = Make("Zone", new Vector3(0f, 1f, 0f));
		Host.Box(zone, Vector3.one, true);
		ChangeCamera change = Host.Add<ChangeCamera>(zone);
		change.localCamera = Host.Add<Camera>(Make("Local", new Vector3(5f, 5f, 5f), null, zone.transform));
		change.localCamera.gameObject.SetActive(false);
		change.waitTimeSeconds = 1f;
		change.lockPlayer = true;
		change.repeat = false;
		change.autoDestroy = true;
		// The player starts inside the zone. By 0.5 s the main camera is off, the local one is
		// shown and the player is held.
		Host.Run(0.5f);
		Assert.False(cam.camera.enabled);
		Assert.True(change.localCamera.gameObject.activeSelf);
		Assert.False(player.isControllable);
		// At 1.1 s, past the 1 s wait, the main camera and player control are back.
		Host.Run(0.6f);
		Assert.True(cam.camera.enabled && player.isControllable);
		Assert.False(change.localCamera.gameObject.activeSelf);
		// The player leaves and re-enters. With repeat off, the main camera stays on, and with
		// autoDestroy the zone object is gone; Unity's == reports a destroyed object as null.
		player.transform.position = new Vector3(5f, 1f, 0f);
		Host.Run(0.5f);
		player.transform.position = new Vector3(0f, 1f, 0f);
		Host.Run(0.5f);
		Assert.True(cam.camera.enabled);
		Assert.True(zone == null);
	}

	[Fact]
	public void ANearCameraAreaGivesTheCameraItsWalkAndRunValuesUntilThePlayerLeaves()
	{
		Player(new Vector3(0f, 1f, 0f));
		HackAndSlashCamera cam = Camera(new Vector3(0f, 2f, -3f));
		GameController game = Host.Add<GameController>(Make("GameController", default, "GameController"));
		GameObject zone = Make("Near", new Vector3(0f, 1f, 20f));
		Host.Box(zone, new Vector3(10f, 2f, 10f), true);
		NearCameraArea area = Host.Add<NearCameraArea>(zone);
		area.walkHeight = 0.5f;
		area.walkDistance = 1.5f;
		area.runHeight = 2f;
		area.runDistance = 4f;
		// The area box spans x and z ±5 around (0, 1, 20). The player enters it only after the
		// first step.
		Host.Step();
		player.transform.position = new Vector3(0f, 1f, 20f);
		Host.Run(0.1f);
		Assert.Equal(new Vector2(0.5f, 1.5f), new Vector2(cam.height, cam.distance));
		Host.SetAxis("Vertical", 1f);
		Host.Hold("Run", true);
		// Holding Run while moving forward switches the camera to the run values.
		Host.Run(0.5f);
		Assert.Equal(new Vector2(2f, 4f), new Vector2(cam.height, cam.distance));
		player.transform.position = new Vector3(0f, 1f, 40f);
		// 0.4 s after the player leaves, the GameController still reports the area. By 0.6 s the
		// camera is back to its own 1 and 3.
		Host.Run(0.4f);
		Assert.Same(area, game.GetNearCameraArea());
		Host.Run(0.2f);
		Assert.Equal(new Vector2(1f, 3f), new Vector2(cam.height, cam.distance));
	}
}
