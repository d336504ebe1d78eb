using StandIn;
using UnityEngine;
using Xunit;

// Job 20: enemies woken by distance and driven by triggers.
public class EnemyControlTests : Scene
{
	static void WalkUntil(float axis, System.Func<bool> done)
	{
		Host.SetAxis("Vertical", axis);
		for (int i = 0; i < 500 && !done(); i++) Host.Step();
		Host.SetAxis("Vertical", 0f);
	}

	[Fact]
	public void AnEnemyWakesWhenThePlayerWalksIntoItsRadiusAndSleepsPastTheGrownRadius()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 12f));
		enemy.visionRange = 0f;
		GameObject zone = Host.Create("Radius", enemy.transform);
		Host.Sphere(zone, 10f, true);
		Host.Add<DisableOutsideRadius>(zone);
		Host.Step();
		Assert.False(enemy.gameObject.activeInHierarchy);
		Transform p = player.transform;
		WalkUntil(1f, () => enemy.gameObject.activeInHierarchy);
		Assert.InRange(p.position.z, 1.4f, 1.7f);
		Assert.Equal(11f, zone.GetComponent<SphereCollider>().radius);
		WalkUntil(-1f, () => p.position.z < 0.6f);
		Assert.True(enemy.gameObject.activeInHierarchy);
		WalkUntil(-1f, () => !enemy.gameObject.activeInHierarchy);
		Assert.InRange(p.position.z, 0.4f, 0.6f);
		zone.GetComponent<DisableOutsideRadius>().Enable();
		Assert.True(enemy.gameObject.activeInHierarchy);
		WalkUntil(1f, () => p.position.z > 2f);
		Assert.True(enemy.transform.parent == null && zone.transform.parent == enemy.transform);
	}
}
