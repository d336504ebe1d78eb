/*
 * Shrinks and splits an enemy when it is hurt, and otherwise regrows it. Each hurt frame halves
 * the scale and spawns a same-sized copy slightly ahead. When the next halving would drop below
 * minScale, the enemy dies instead.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyBasicAI))]
public class PoisonousMushroomGrowth: MonoBehaviour
{
	private EnemyBasicAI enemyBasicAI;
    public float minScale = 0.125f;
    public float maxScale = 1f;
    public float speed;
    public GameObject poisonousMushroomPrefab;
    public float minColliderRadius;
    public CapsuleCollider capsuleCollider;

	public void Awake()
	{
		this.enemyBasicAI = this.GetComponent<EnemyBasicAI>();
        this.capsuleCollider = GetComponent<CapsuleCollider>();
	}

	public void Update()
	{
		if (this.enemyBasicAI.hurt) 
		{
            // With minScale 0.125 and a full scale of 1, hits go 1 → 0.5 → 0.25 → 0.125. A fourth
            // hit would give 0.0625, so Die is called instead.
            if (transform.localScale.z * 0.5f >= minScale)
            {
                transform.localScale *= 0.5f;
                if (transform.localScale.z >= minScale)
                {
                    GameObject mushroom = (GameObject)Instantiate(poisonousMushroomPrefab, transform.position + transform.forward * 0.125f, transform.rotation);
                    mushroom.transform.localScale = transform.localScale;
                }
            }
            else enemyBasicAI.Die();
		}
        else
        {
            if (transform.localScale.z < maxScale)
            {
                // Each frame the scale moves a speed·deltaTime fraction of the remaining way to
                // maxScale, so growth slows near full size.
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * maxScale, speed * Time.deltaTime);
                capsuleCollider.radius = Mathf.Clamp(capsuleCollider.radius, minColliderRadius / transform.localScale.magnitude, maxScale);
            }
        }
	}
}
