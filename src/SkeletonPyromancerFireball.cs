/*
 * Homing fireball that turns toward the player on the horizontal plane and flies forward for
 * duration seconds. OnEnable resets the timer, so a reused object gets a full life.
 */
using UnityEngine;

public class SkeletonPyromancerFireball : MonoBehaviour
{
	public float forwardSpeed;
	public float rotationSpeed;
    public float duration;
    private float lifeTime;
	private GameObject playerGO;

	public SkeletonPyromancerFireball()
	{
	}

	public void Awake()
	{
		playerGO = GameObject.FindWithTag("Player");
	}

	public void Update()
	{
        if (lifeTime < Time.time)
            this.gameObject.SetActive(false);

        else if (lifeTime - 0.5f < Time.time)
            this.particleSystem.Stop();

        else
        {
            transform.rotation = Utils.LookAt(transform, playerGO.transform.position, new Vector3(1, 0, 1), Time.deltaTime * rotationSpeed);
            transform.position += transform.forward * forwardSpeed * Time.deltaTime;
        }
	}

    public void OnEnable()
    {
        lifeTime = Time.time + duration;
    }
}
