/*
 * Owns the automaton's spear and its idle animation. Start creates a spear in the hand when
 * withSpear is set, and AddSpear reattaches the spear after a pickup. A chest-only
 * EnginesAndPistons clip plays on layer 1 alongside the layer-0 idle clips, which FixedUpdate
 * swaps depending on whether the spear is held.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof (EnemyBasicAI))]
public class AutomatonIdleBehavior : MonoBehaviour
{
    public bool withSpear;
    public GameObject spearPrefab;
    [System.NonSerialized]
    public GameObject spear;
    private EnemyBasicAI enemyBasicAI;

    // Start is called once before Update() ------------------------------------
    void Awake()
    {
        enemyBasicAI = GetComponent<EnemyBasicAI>();
    }

    // Start is called before the first frame update begins --------------------
    void Start()
    {
        // Creates a spear only if none exists yet.
        if (withSpear && spear == null)
            AddSpear();

        AnimationsInitialization();
    }

    // FixedUpdate is called every fixed framerate frame -----------------------
    public void FixedUpdate()
    {
        if (enemyBasicAI.HasToMoveToPosition())
            enemyBasicAI.DoMoveToPosition();
        else if (withSpear)
            enemyBasicAI.meshAnimation.Play("IdleSpear", PlayMode.StopSameLayer);
        else
            enemyBasicAI.meshAnimation.Play("Idle", PlayMode.StopSameLayer);
    }

    // Layered animations ------------------------------------------------------
    private void AnimationsInitialization()
    {
        Transform column = transform.Find("Armature/Pelvis/Column/Chest");
        enemyBasicAI.meshAnimation["EnginesAndPistons"].layer = 1;
        // Limits the clip to the chest bone and its children, so the rest of the body follows the
        // base layer.
        enemyBasicAI.meshAnimation["EnginesAndPistons"].AddMixingTransform(column);
        enemyBasicAI.meshAnimation.Play("EnginesAndPistons", PlayMode.StopSameLayer);
    }

    // Add spear to hand -------------------------------------------------------
    public virtual void AddSpear()
    {
        Transform hand = transform.Find("Armature/Pelvis/Column/Clavicle_R/Humerus_R/Radius_R/Metacarpal_R/Spear");

        if (spear == null)
            spear = (GameObject)Instantiate(spearPrefab, hand.position, hand.rotation * Quaternion.Euler(0, -90, 0));
        else
        {
            spear.transform.localPosition = hand.position;
            spear.transform.localRotation = hand.rotation * Quaternion.Euler(0, -90, 0);
        }

        spear.transform.parent = hand.transform;
        // Kinematic mode, disabled ballistics and zero damage keep a held spear moving only with
        // the hand and harmless, until ThrowSpear changes all three.
        spear.rigidbody.isKinematic = true;
        spear.GetComponent<ApplyBallistics>().enabled = false;
        spear.GetComponent<DamageArea>().attackStrength = 0;
    }
}
