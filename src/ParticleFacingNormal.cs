using UnityEngine;

[UnityEngine.RequireComponent(typeof(UnityEngine.ParticleSystem))]
public class ParticleFacingNormal : MonoBehaviour
{
	// This script checks all particles in each fixed update and aligns their "up" vector with the normal at that point. 
	public LayerMask layers;

	// we don't want to allocate every frame. hence, store our particle array here.
	private UnityEngine.ParticleSystem.Particle[] particles;
	public virtual void FixedUpdate()
	{
		MoveParticlesOnTerrain();
	}
	private void MoveParticlesOnTerrain()
	{
		RaycastHit hit = default(RaycastHit);

		// allocate if null or not enough slots
		if (particles == null || particles.Length < particleSystem.maxParticles)
		{
			particles = new UnityEngine.ParticleSystem.Particle[particleSystem.maxParticles];
		}

		// get current particles:
		int numAlive = particleSystem.GetParticles(particles);

		// iterate through all particles:
		for (int i = 0; i < numAlive; i++)
		{
			// cast a ray from high to low, charactercontroller's with height of 100 +1 would be a bit excessive... 
			Ray ray = new Ray((particles[i].position + Vector3.up * 100.0f), Vector3.up * -1);

			if (Physics.Raycast(ray, out hit, Mathf.Infinity, layers.value))
			{
				// assign normal into particle's rotation axis:
				particles[i].axisOfRotation = hit.normal;

				// reset up vector (rotate into direction of normal):
				particles[i].rotation = 90;

				Debug.DrawRay(hit.point, hit.normal);

				// adjust height, so that particle sits on the surface:
				particles[i].position = new Vector3(particles[i].position.x, hit.point.y + 0.1f, particles[i].position.z);
			}
		}

		// put changes back into effect:
		particleSystem.SetParticles(particles, numAlive);
	}
}
