/*
 * Runs an arena of enemy waves. Start shows the wave total and starts the first wave. FixedUpdate
 * then checks once per second whether every spawned enemy is gone, and either starts the next wave
 * or shows the end screen. NextWave spawns enemies on the side away from the player, drops items
 * in the middle and opens that side's gate for ten seconds. The saved maxWaveIndex caps how far a
 * run may go, and the checks stop when the player dies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One wave's data: textId names it through I18nTextLoader, and NextWave spawns its enemy and item
/// prefabs.
/// </summary>
[Serializable]
public class CombatArenaWave
{
    public string name;

    public int textId;

    public GameObject[] enemies;

    public GameObject[] items;
}

[Serializable]
public class CombatArenaController : MonoBehaviour
{
    public GUIText waveNameText;

    public int waveTextId;

    public GameObject endScreen;

    public GameObject continuePlayingText;

    public ConfirmCollision northTrigger;

    public Transform[] northPositions;

    public Transform[] southPositions;

    public Transform midPosition;

    public Transform[] wayPoints;

    public MonoBehaviour openNorthGateScript;

    public MonoBehaviour closeNorthGateScript;

    public MonoBehaviour openSouthGateScript;

    public MonoBehaviour closeSouthGateScript;

    public Text lastWave;

    public Text totalWaves;

    public CombatArenaWave[] waves;

    /// <summary>
    /// Starts at -1, so the first NextWave raises it to 0.
    /// </summary>
    public int waveIndex = -1;

    /// <summary>
    /// Enemies of the current wave; destroyed ones compare equal to null, which is how
    /// IsAllEnemiesDead detects that a wave has ended.
    /// </summary>
    private UnityScript.Lang.Array currentEnemies;

    private int maxWaveIndex;

    private bool stopWaves;

    private PlayerController playerController;

    private float checkTime = -1;

    /// <summary>
    /// The wave that last opened each gate; only that wave's coroutine closes it.
    /// </summary>
    private int northGateWave;

    private int southGateWave;

    public virtual void Awake()
    {
        currentEnemies = new UnityScript.Lang.Array();
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    public virtual void Start()
    {
        totalWaves.text = string.Empty + waves.Length;
        // Highest wave index the player may reach; GetInt returns 0 when the key is unset, so then
        // only the first wave plays.
        maxWaveIndex = PlayerPrefs.GetInt("maxWaveIndex");
        StartCoroutine(NextWave());
    }

    public virtual void FixedUpdate()
    {
        if (playerController.dead)
        {
            waveNameText.enabled = false;
            enabled = false;
        }
        else if (!(checkTime >= Time.fixedTime))
        {
            // Example with 5 waves and maxWaveIndex 2: after wave index 2 is cleared, 3 is not 5
            // but is above 2, so the end screen shows with the continue text and lastWave reads 3.
            if (!stopWaves && IsAllEnemiesDead())
                if (waveIndex + 1 == waves.Length)
                {
                    endScreen.SetActive(true);
                    stopWaves = true;
                    lastWave.text = totalWaves.text;
                }
                else if (waveIndex + 1 > maxWaveIndex)
                {
                    endScreen.SetActive(true);
                    continuePlayingText.SetActive(true);
                    stopWaves = true;
                    lastWave.text = string.Empty + (waveIndex + 1);
                }
                else
                    StartCoroutine(NextWave());
            // Recomputed after every check, so the enemy test runs about once per second of fixed
            // time.
            checkTime = Time.fixedTime + 1f;
        }
    }

    private System.Collections.IEnumerator NextWave()
    {
        waveIndex++;
        waveNameText.text = I18nTextLoader.GetI18nText(waveTextId) + " " + (waveIndex + 1) + ": " + I18nTextLoader.GetI18nText(waves[waveIndex].textId);
        // The player's side is read once, so the spawns, the opened gate and the later closing all
        // use the same side even if the player moves.
        bool isPlayerOnNorth = northTrigger.confirm;
        int wave = waveIndex;
        SpawnEnemies(!isPlayerOnNorth);
        SpawnItems();
        OpenGate(!isPlayerOnNorth);
        if (isPlayerOnNorth)
            southGateWave = wave;
        else
            northGateWave = wave;
        // The spawn-side gate stays open ten seconds before closing, unless a later wave opened it
        // again within them and so closes it itself.
        yield return new WaitForSeconds(10f);
        if ((isPlayerOnNorth ? southGateWave : northGateWave) == wave)
            CloseGate(!isPlayerOnNorth);
    }

    private bool IsAllEnemiesDead()
    {
        // An empty list counts as all dead.
        foreach (GameObject enemy in currentEnemies)
        {
            if (enemy != null)
                return false;
        }

        return true;
    }

    private void SpawnEnemies(bool onNorth)
    {
        int index = 0;
        currentEnemies.Clear();
        {
            GameObject[] waveEnemies = waves[waveIndex].enemies;
            for (int i = 0; i < waveEnemies.Length; i++)
            {
                GameObject enemyPrefab = waveEnemies[i];
                GameObject enemy = null;
                if (onNorth)
                {
                    enemy = (GameObject)UnityEngine.Object.Instantiate(enemyPrefab.gameObject, northPositions[index].position, northPositions[index].rotation);
                    // Spawn points are reused in a cycle: with three north points, the fourth
                    // enemy goes back to the first.
                    index = index + 1 != northPositions.Length ? index + 1 : 0;
                }
                else
                {
                    enemy = (GameObject)UnityEngine.Object.Instantiate(enemyPrefab.gameObject, southPositions[index].position, southPositions[index].rotation);
                    index = index + 1 != southPositions.Length ? index + 1 : 0;
                }

                // For each spawned enemy, a DisableOutsideRadius in the scene gets Enable called
                // and its object deactivated; once inactive, FindObjectOfType no longer finds it
                // for later enemies.
                var disabler = (DisableOutsideRadius)UnityEngine.Object.FindObjectOfType(typeof(DisableOutsideRadius));
                if (disabler != null)
                {
                    disabler.Enable();
                    disabler.gameObject.SetActive(false);
                }

                var enemyAI = enemy.GetComponent<EnemyBasicAI>();
                // Every enemy gets the shared waypoints before it is tracked as part of the wave.
                enemyAI.SetWayPoints(wayPoints, true);
                currentEnemies.Add(enemy);
            }
        }
    }

    private void SpawnItems()
    {
        {
            GameObject[] waveItems = waves[waveIndex].items;
            for (int i = 0; i < waveItems.Length; i++)
            {
                GameObject itemPrefab = waveItems[i];
                // All items share the middle spawn point.
                UnityEngine.Object.Instantiate(itemPrefab.gameObject, midPosition.position, midPosition.rotation);
            }
        }
    }

    private void OpenGate(bool onNorth)
    {
        // Both closing scripts are turned off, whichever side opens.
        closeNorthGateScript.enabled = false;
        closeSouthGateScript.enabled = false;
        if (onNorth)
            openNorthGateScript.enabled = true;
        else
            openSouthGateScript.enabled = true;
    }

    private void CloseGate(bool onNorth)
    {
        // This side's opening script is disabled before enabling its closing script; the other
        // side's may be open for a later wave.
        if (onNorth)
            openNorthGateScript.enabled = false;
        else
            openSouthGateScript.enabled = false;
        if (onNorth)
            closeNorthGateScript.enabled = true;
        else
            closeSouthGateScript.enabled = true;
    }
}
