/*
 * Plays a pyromancer's death once the component starts. It untags the skeleton, plays the
 * DeadPyromancer animation, hides the two hand fireballs, plays an explosion sound and sets off
 * the explosion object.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SkeletonIdleBehavior))]
[RequireComponent(typeof(EnemyBasicAI))]
public class SkeletonPyromancerDeadBehavior : MonoBehaviour
{
	public GameObject explosion;
    public AudioClip[] explosionAudioClips;
    private EnemyBasicAI enemyBasicAI;
	
	public SkeletonPyromancerDeadBehavior()
	{
	}

	public void Awake()
	{
		enemyBasicAI = this.GetComponent<EnemyBasicAI>();
	}

    public IEnumerator Start()
    {
        this.tag = "Untagged";
        
        enemyBasicAI.meshAnimation.Play("DeadPyromancer", PlayMode.StopAll);
        
        yield return new WaitForSeconds(enemyBasicAI.meshAnimation["DeadPyromancer"].length);
        
        GameObject leftFireball = transform.Find ("Armature/Item_L/HadesFireballFX").gameObject;
        leftFireball.SetActive (false);
        GameObject rightFireball = transform.Find ("Armature/Item_R/HadesFireballFX").gameObject;
        rightFireball.SetActive (false);
        
        enemyBasicAI.PlayRandomClip(explosionAudioClips);

        // Unparenting lets the explosion outlive the skeleton, which is destroyed one second
        // later. The explosion is removed after its particle duration.
        explosion.transform.parent = null;
        explosion.SetActive(true);
        
        Destroy (this.gameObject, 1);
        Destroy (this.explosion, this.explosion.particleSystem.duration);
    }
}
