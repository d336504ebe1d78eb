/*
 * Handles a skeleton before it engages. It lies in an idle-down pose, registers under a
 * BullSkeletonFoundPlayerBehavior commander, copies the commander's vision range, and looks for a
 * commander again every ten seconds. Other behaviours ask it whether the commander orders an
 * attack or a retreat, and use its clips and colliders. OnDestroy undoes the registration.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(EnemyBasicAI))]
public class SkeletonIdleBehavior : MonoBehaviour
{
    private EnemyBasicAI enemyBasicAI;
    public AnimationClip idleDownClip;
    public GameObject idleDownCollider;
    public AnimationClip standUpClip;
    public GameObject standUpCollider;
    public AnimationClip idleClip;
    public GameObject commander;
    public AudioClip[] idleAudioClips;
    public float idleAudioClipsInterval;
    /// <summary>
    /// Next time an idle sound may play; PlayRandomClip returns the updated value.
    /// </summary>
    [NonSerialized]
    public float idleAudioClipsTime;
    private float checkCommanderTime;

    public SkeletonIdleBehavior()
    {
    }

    public void Awake()
    {
        enemyBasicAI = GetComponent<EnemyBasicAI>();
    }

    public void Start()
    {
        enemyBasicAI.meshAnimation.Play(idleDownClip.name, PlayMode.StopAll);

        if (idleDownCollider != null)
            idleDownCollider.SetActive(true);

        if (standUpCollider != null)
            standUpCollider.SetActive(false);

        if (commander != null)
        {
            commander.GetComponent<BullSkeletonFoundPlayerBehavior>().AddCommanded(gameObject);
            enemyBasicAI.visionRange = commander.GetComponent<EnemyBasicAI>().visionRange;
        }

        else
            FindCommander();
        
        // Commander checks run on fixed time, once every 10 s.
        checkCommanderTime = Time.fixedTime + 10f;
    }

    public void FixedUpdate()
    {
        if (checkCommanderTime < Time.fixedTime)
        {
            FindCommander();
            checkCommanderTime = Time.fixedTime + 10f;
        }

        // Moving to a position counts as active, so the skeleton is tagged Enemy while it walks.
        if (enemyBasicAI.HasToMoveToPosition())
        {
            tag = "Enemy";
            enemyBasicAI.DoMoveToPosition();
        }

        else
        {
            if (enemyBasicAI.lostPlayer)
            {
                enemyBasicAI.meshAnimation.CrossFade(idleClip.name, 0.5f);
                // A skeleton that lost the player stands and turns by a random 0–90 degrees
                // instead of lying back down.
                enemyBasicAI.TurnRandomDirection(90 * UnityEngine.Random.value);
            }

            else
                enemyBasicAI.meshAnimation.CrossFade(idleDownClip.name, 0.5f);

            idleAudioClipsTime = enemyBasicAI.PlayRandomClip(idleAudioClips, idleAudioClipsTime, idleAudioClipsInterval);
        }
    }

    public void FindCommander()
    {
        if (commander == null)
        {
            // FindObjectOfType returns one instance. If that is this object itself, no commander
            // is taken and the next try comes ten seconds later.
            BullSkeletonFoundPlayerBehavior foundCommander = (BullSkeletonFoundPlayerBehavior)FindObjectOfType(typeof(BullSkeletonFoundPlayerBehavior));

            if (foundCommander != null && foundCommander.gameObject != this.gameObject)
            {
                commander = foundCommander.gameObject;
                foundCommander.AddCommanded(gameObject);
                enemyBasicAI.visionRange = commander.GetComponent<EnemyBasicAI>().visionRange;
            }
        }
    }

    public bool CommanderIsCommandingAttack()
    {
        // With no commander, the skeleton acts on its own and may always attack.
        return commander == null || (commander != null && (commander.GetComponent<BullSkeletonFoundPlayerBehavior>().IsCommandingAttack()));
    }

    public bool CommanderIsCommandingRetreat()
    {
        return commander != null && (commander.GetComponent<BullSkeletonFoundPlayerBehavior>().IsCommandingRetreat());
    }

    public void Retreat()
    {
        transform.rotation = Utils.LookAt(transform, enemyBasicAI.player.transform.position, new Vector3(1, 0, 1), Time.deltaTime * enemyBasicAI.rotationSpeed);

        // Keeps a band of 70–80% of vision range: with visionRange 20 it holds between 14 and 16.
        // It walks when farther, and when nearer it steps back at -0.75 if more than 0.5 of space
        // is measured behind.
        if (Utils.IsBetween(enemyBasicAI.distanceToPlayer, 0.7f * enemyBasicAI.visionRange, 0.8f * enemyBasicAI.visionRange))
            return;

        if (enemyBasicAI.distanceToPlayer > 0.8f * enemyBasicAI.visionRange)
            enemyBasicAI.Walk();

        else
        {
            if (enemyBasicAI.CheckDistance(collider.bounds.center, -transform.forward, 0.75f) > 0.5f)
                enemyBasicAI.Walk(-0.75f);

            else
                enemyBasicAI.meshAnimation.CrossFade(idleClip.name, 0.5f);
        }
    }

    public void OnDestroy()
    {
        if (commander != null)
            commander.GetComponent<BullSkeletonFoundPlayerBehavior>().RemoveCommanded(gameObject);
    }
}
