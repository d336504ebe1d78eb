/*
 * Drives an NPC through three states. It idles until the objectiveCollision's ConfirmCollision
 * confirms, then plays a one-off TurnAndHug animation, then watches the player. While the player
 * is within visionRange it turns toward them on the horizontal plane and cross-fades to Block
 * whenever the player's attack strength is positive. Otherwise random animations resume once the
 * TurnAndHug clip has ended.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(PlayRandomAnimations))]
public class NisosAI : MonoBehaviour {
    public float visionRange;
    public GameObject objectiveCollision;
    public float rotationSpeed;
    private PlayerController player;
    private Animation meshAnimation;
    private ConfirmCollision objectiveConfirmCollision;
    private bool playerFound;
    private float turnAndHugTime;
    private PlayRandomAnimations playRandomAnimations;
    
    public virtual void Awake() {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        meshAnimation = GetComponent<Animation>();
        objectiveConfirmCollision = objectiveCollision.GetComponent<ConfirmCollision>();
        playRandomAnimations = GetComponent<PlayRandomAnimations>();
        playRandomAnimations.enabled = false;
    }
    
    public virtual void Update() {
        if(playerFound) {
            var distance = Vector3.Distance(player.transform.position, transform.position);
            if(distance <= visionRange) {
                transform.rotation = Utils.LookAt(transform, player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * rotationSpeed);
                if(player.GetAttackStrenght() > 0) {                
                    playRandomAnimations.enabled = false;
                    meshAnimation.CrossFade("Block");
                }
                else {
                    playRandomAnimations.enabled = turnAndHugTime < Time.time;
                }                
            }
            else {
                playRandomAnimations.enabled = turnAndHugTime < Time.time;
            }
        }
        else if(objectiveConfirmCollision.confirm) {
            meshAnimation.CrossFade("TurnAndHug");                    
            turnAndHugTime = Time.time + meshAnimation["TurnAndHug"].length;
            playerFound = true;
        }
        else {
            meshAnimation.CrossFade("Idle1");
        }
    }
}
