/*
 * Hands a fixed list of waypoints to an enemy's AI at one chosen moment: Awake, Start, enable,
 * disable, an OnClick call, or a tagged collider entering or leaving this trigger. Each hook
 * checks the selected event, so only that one calls setWayPoints.
 */
using UnityEngine;

public class SetEnemyAIWayPoints: MonoBehaviour
{
    public EnemyBasicAI enemyAI;
    public Transform[] wayPoints;
    public ActivationEvent @event = ActivationEvent.OnClick;
    public string colliderTag = "Player";

	public void Awake()
	{
        if (@event == ActivationEvent.Awake)
            setWayPoints();
	}

	public void Start()
	{
        if (@event == ActivationEvent.Start)
            setWayPoints();
	}

	public void OnClick()
	{
        if (@event == ActivationEvent.OnClick)
            setWayPoints();
	}

	public void OnTriggerEnter(Collider other)
	{
		// The trigger hooks also require the tag to match, so other colliders are ignored.
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag)) setWayPoints();
	}

	public void OnTriggerExit(Collider other)
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag)) setWayPoints();
	}

    public void OnEnable()
    {
        if (@event == ActivationEvent.OnEnable)
            setWayPoints();
    }

    public void OnDisable()
    {
        if (@event == ActivationEvent.OnDisable)
            setWayPoints();
    }

    private void setWayPoints()
    {
        enemyAI.SetWayPoints(wayPoints);
    }
}
