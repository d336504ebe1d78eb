/*
 * Tests for the zone scripts that change fog, light intensity, camera far clip and background when
 * an object tagged Player overlaps a trigger. They also cover a water volume that lifts and
 * splashes bodies, a light-quality switch and particles dropped onto a masked surface. Each test
 * sets fields on components added with Host.Add and calls Host.Step once. It then moves objects
 * into or out of trigger boxes and checks RenderSettings and component values after Host.Step or
 * Host.Run.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

// Job 41: water volume and atmosphere zones (fog, lights, camera far clip and background).
public class AtmosphereTests : Scene
{
	[Fact]
	public void PlayerEnteringZoneFadesFogLightsAndCamera()
	{
		GameObject zone = Make("Cave");
		Host.Box(zone, Vector3.one * 2f, true);
		Host.Add<FogColor>(zone).fogColor = Color.red;
		FogZDepth depth = Host.Add<FogZDepth>(zone);
		depth.linearFogStart = 10f;
		depth.linearFogEnd = 50f;
		Light lamp = Host.Add<Light>(Make("Lamp")), near = Host.Add<Light>(Make("Near"));
		near.intensity = 0.505f;
		FadeLights fade = Host.Add<FadeLights>(zone), still = Host.Add<FadeLights>(zone);
		fade.targetLight = lamp;
		fade.lightTargetIntensity = 0.2f;
		still.targetLight = near;
		still.lightTargetIntensity = 0.5f;
		Camera cam = Host.Add<Camera>(Make("Camera"));
		CameraBackground back = Host.Add<CameraBackground>(zone);
		back.targetCamera = cam;
		back.clearFlags = CameraClearFlags.SolidColor;
		back.color = Color.green;
		CameraZDepth far = Host.Add<CameraZDepth>(zone);
		far.targetCamera = cam;
		far.farClipPlane = 200f;
		GameObject crate = Make("Crate", new Vector3(5f, 0f, 0f)), player = Make("Player", new Vector3(-5f, 0f, 0f), "Player");
		Host.Box(crate, Vector3.one);
		Host.Box(player, Vector3.one);
		Host.Step();
		crate.transform.position = Vector3.zero;
		// The untagged crate enters first. Fog, lamp and camera must keep their starting values
		// (gray fog from 0 to 300, intensity 1, far clip 1000, Skybox).
		Host.Run(1.1f);
		Assert.Equal(Color.gray, RenderSettings.fogColor);
		Assert.Equal((0f, 300f, 1f, 1000f, CameraClearFlags.Skybox),
			(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance, lamp.intensity, cam.farClipPlane, cam.clearFlags));
		player.transform.position = Vector3.zero;
		Host.Run(1.1f);
		// Eased from the current colour each frame, it ends a float residue short of red.
		Assert.Equal(Color.red.ToString(), RenderSettings.fogColor.ToString());
		// The near light starts only 0.005 from its target of 0.5 and is expected to stay at
		// 0.505.
		Assert.Equal((10f, 50f, 0.2f, 0.505f, 200f, CameraClearFlags.SolidColor, Color.green),
			(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance, lamp.intensity, near.intensity, cam.farClipPlane, cam.clearFlags, cam.backgroundColor));
	}

	[Fact]
	public void AZeroFadeTimeSetsFogLightAndFarClipAtOnce()
	{
		GameObject zone = Make("Cave");
		Host.Box(zone, Vector3.one * 2f, true);
		FogColor color = Host.Add<FogColor>(zone);
		color.fogColor = Color.red;
		FogZDepth depth = Host.Add<FogZDepth>(zone);
		depth.linearFogEnd = 50f;
		FadeLights fade = Host.Add<FadeLights>(zone);
		fade.targetLight = Host.Add<Light>(Make("Lamp"));
		fade.lightTargetIntensity = 0.5f;
		CameraZDepth far = Host.Add<CameraZDepth>(zone);
		far.targetCamera = Host.Add<Camera>(Make("Camera"));
		far.farClipPlane = 200f;
		// With every fadeTime at 0, one step with the player already inside must show all target
		// values, with no easing.
		color.fadeTime = depth.fadeTime = fade.fadeTime = far.fadeTime = 0f;
		Host.Box(Make("Player", default, "Player"), Vector3.one);
		Host.Step();
		Assert.Equal((Color.red, 50f, 0.5f, 200f), (RenderSettings.fogColor, RenderSettings.fogEndDistance, fade.targetLight.intensity, far.targetCamera.farClipPlane));
	}

	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	public void AutoLightQualityForcesPixelOnlyWhilePlayerInsideAtLowQuality(int quality)
	{
		Host.SetQualityLevel(quality);
		GameObject torch = Make("Torch");
		AutoLightQuality auto = Host.Add<AutoLightQuality>(torch);
		// The test expects adding AutoLightQuality to have also given the torch a SphereCollider
		// and a Light.
		SphereCollider sphere = torch.GetComponent<SphereCollider>();
		Host.SetCollider(sphere, Vector3.zero, true);
		sphere.radius = 2f;
		GameObject player = Make("Player", new Vector3(10f, 0f, 0f), "Player");
		Host.Box(player, Vector3.one);
		Host.Step();
		Light light = torch.GetComponent<Light>();
		// At quality 3 the component is expected to switch itself off and leave the light on
		// ForcePixel. Below 3 it stays on, with Auto, until the player enters.
		Assert.Equal(quality < 3, auto.enabled);
		Assert.Equal(quality < 3 ? LightRenderMode.Auto : LightRenderMode.ForcePixel, light.renderMode);
		if (quality >= 3) return;
		player.transform.position = new Vector3(2f, 0f, 0f);
		Host.Step();
		// The player's box reaches in to x = 1.5, inside the sphere's radius of 2. Entry is
		// expected to widen the radius by a tenth, to 2.2.
		Assert.Equal((LightRenderMode.ForcePixel, 2.2f), (light.renderMode, sphere.radius));
		player.transform.position = new Vector3(2.6f, 0f, 0f);
		Host.Step();
		// At x = 2.6 the player's edge is at 2.1, outside the old radius of 2 but inside the
		// widened 2.2, so the light stays ForcePixel.
		Assert.Equal(LightRenderMode.ForcePixel, light.renderMode);
		player.transform.position = new Vector3(10f, 0f, 0f);
		Host.Step();
		Assert.Equal((LightRenderMode.Auto, 2f), (light.renderMode, sphere.radius));
	}

	[Fact]
	public void PlayerInWaterFloatsSplashesOnceAndSeesUnderwaterFog()
	{
		GameObject lake = Make("Lake", default, "WaterVolume");
		// The 4-unit-high box is centred 2 below the lake, so the water spans y from -4 to 0.
		Host.SetCollider(Host.Box(lake, new Vector3(10f, 4f, 10f), true), new Vector3(0f, -2f, 0f), true);
		WaterVolume water = Host.Add<WaterVolume>(lake);
		water.waterSplashFX = Make("Splash", new Vector3(0f, 50f, 0f), "Splash");
		water.waterSplashFXInterval = 1f;
		water.waterSplashFXTimeOut = 5f;
		water.waterTranslFX = Make("Ripple", new Vector3(0f, 50f, 0f));
		water.fogColor = Color.magenta;
		PlayerController player = TriggerScriptTests.Hero(new Vector3(20f, -3f, 0f));
		GameObject crate = Make("Crate", new Vector3(-20f, -3f, 0f));
		Host.Box(crate, Vector3.one);
		Rigidbody body = Host.Add<Rigidbody>(crate);
		Host.Step();
		player.transform.position = new Vector3(0f, -3f, 0f);
		Host.Run(0.04f);
		Assert.Equal((true, FogMode.Exponential, Color.magenta), (RenderSettings.fog, RenderSettings.fogMode, RenderSettings.fogColor));
		crate.transform.position = new Vector3(-3f, -3f, 0f);
		body.velocity = new Vector3(1f, 0f, 0f);
		Host.Run(0.2f);
		// Two objects tagged Splash are expected: the template itself, which Make gave that tag,
		// and one more.
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Splash").Length);
		// Both bodies in the water are expected to be pushed upward.
		Assert.True(player.verticalSpeed > 0f && body.velocity.y > 0f);
		Assert.NotNull(GameObject.Find("Ripple(Clone)"));
		player.transform.position = new Vector3(0f, -1f, 0f);
		Host.Run(0.04f);
		// The player's box still reaches y = -0.5, below the surface at 0, yet fog is expected off
		// again with ExponentialSquared mode and gray colour.
		Assert.Equal((false, FogMode.ExponentialSquared, Color.gray), (RenderSettings.fog, RenderSettings.fogMode, RenderSettings.fogColor));
		crate.transform.position = new Vector3(-20f, -3f, 0f);
		Host.Run(1f);
		crate.transform.position = new Vector3(-3f, -3f, 0f);
		Host.Step();
		// The crate left and re-entered after more than the 1-second splash interval, so one more
		// splash is expected.
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Splash").Length);
	}

	[Fact]
	public void ParticlesSnapOntoTheMaskedSurfaceBelow()
	{
		GameObject ground = Make("Ground"), roof = Make("Roof", new Vector3(0f, 3f, 0f));
		ground.layer = 8;
		Host.Box(ground, new Vector3(10f, 1f, 10f));
		Host.Box(roof, new Vector3(10f, 1f, 10f));
		ParticleFacingNormal snap = Host.Add<ParticleFacingNormal>(Make("Leaves"));
		snap.layers = 1 << 8;
		ParticleSystem.Particle[] leaves = { new ParticleSystem.Particle { position = new Vector3(1f, 5f, 1f) }, new ParticleSystem.Particle { position = new Vector3(50f, 5f, 0f) } };
		snap.particleSystem.SetParticles(leaves, 2);
		Host.Step();
		snap.particleSystem.GetParticles(leaves);
		// The ray from y = 5 passes the roof, which is on layer 0 and outside the mask. It lands
		// on the layer-8 ground's top at 0.5, and the particle is expected at 0.6, with its axis
		// along the surface normal and a rotation of 90.
		Assert.Equal((new Vector3(1f, 0.6f, 1f), Vector3.up, 90f), (leaves[0].position, leaves[0].axisOfRotation, leaves[0].rotation));
		// At x = 50 the particle is beyond both boxes, which reach only to 5, so nothing is hit
		// and it stays where it was.
		Assert.Equal(new Vector3(50f, 5f, 0f), leaves[1].position);
	}
}
