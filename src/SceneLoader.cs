/*
 * Carries player progress across scene loads and into a save file. OnLoadLevel spawns a
 * NextSceneContainer holding a SerializableContainer snapshot of the player's multipliers, block
 * interval, weapon prefab ids, hostages, max health and the Minotaurus velocity multiplier. With
 * loadPlayerPropertiesOnAwake, Awake finds the container aimed at the loaded level, applies it to
 * the player, rebuilds weapons from identifiedPrefabs and destroys every container.
 * persistGameOnAwake writes that snapshot, or a fresh one, to savedGame.gd. LoadGame reads the
 * file back and loads its level through the same container path.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneLoader : MonoBehaviour
{
    public IdentifiedPrefab[] identifiedPrefabs;
    public NextSceneContainer nextSceneContainerPrefab;
    public bool loadPlayerPropertiesOnAwake;
    public bool savePlayerPropertiesOnLoadLevel;
    public bool persistGameOnAwake;
    public bool loadWeapons = true;
    
    private PlayerController player;
	private MonoBehaviour minotaurus;

	public virtual void Awake() {		
		var playerGameObject = GameObject.FindWithTag("Player");
		if(playerGameObject != null)
			player = playerGameObject.GetComponent<PlayerController>();
		
        // Keeps the first enemy that carries any of the three Minotaurus stage behaviours, looked
        // up by type name.
        foreach(GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
            if(enemy.GetComponent("MinotaurusFoundPlayerStage1Behavior") != null)
    		{
    			minotaurus = (MonoBehaviour)enemy.GetComponent("MinotaurusFoundPlayerStage1Behavior");
    			break;
    		}
    		else if(enemy.GetComponent("MinotaurusFoundPlayerStage2Behavior") != null)
    		{
    			minotaurus = (MonoBehaviour)enemy.GetComponent("MinotaurusFoundPlayerStage2Behavior");
    			break;
    		}
    		else if(enemy.GetComponent("MinotaurusFoundPlayerStage3Behavior") != null)
    		{
    			minotaurus = (MonoBehaviour)enemy.GetComponent("MinotaurusFoundPlayerStage3Behavior");
    			break;
    		}
        }
		
        SerializableContainer serializableContainer = null;
        if(loadPlayerPropertiesOnAwake)
            serializableContainer = LoadNextSceneContainer();
        
		// A snapshot applied on load is saved as is; otherwise one is captured from the current
		// player, so a Player-tagged object with a PlayerController must exist.
		if (persistGameOnAwake)
		{
            if(serializableContainer == null) 
                serializableContainer = CreateSerializableContainer(Application.loadedLevel);
            										
			SaveGame(serializableContainer);
		}
	}

    /// <summary>
    /// Linear search by id; it returns null when no entry matches, and the first match wins on
    /// duplicates.
    /// </summary>
    public virtual GameObject GetPrefab(int id)
    {
		IdentifiedPrefab[] identifiedPrefabs_ = identifiedPrefabs;
		for(var i = 0; i < identifiedPrefabs_.Length; i++)
        {
            if(identifiedPrefabs_[i].id == id)
                return identifiedPrefabs_[i].prefab;
        }
        return null;
    }

	private void  CreateNextSceneContainer(int levelID) {
		CreateNextSceneContainer(levelID, null);
	}
	
	/// <summary>
	/// Without a given snapshot, one is captured from the current player but tagged with the
	/// destination levelID.
	/// </summary>
	private void  CreateNextSceneContainer(int levelID, SerializableContainer serializableContainer) {
		NextSceneContainer nextSceneContainer = (NextSceneContainer)Instantiate(nextSceneContainerPrefab);
		nextSceneContainer.toLevelID = levelID;
		if(serializableContainer == null)
			nextSceneContainer.serializableContainer = CreateSerializableContainer(levelID);
		else
			nextSceneContainer.serializableContainer = serializableContainer;
	}
	
	private SerializableContainer CreateSerializableContainer(int levelID)
	{
		SerializableContainer serializableContainer = new SerializableContainer();
		serializableContainer.levelID = levelID;

		serializableContainer.attackStrengthMultiplier = player.attackStrengthMultiplier;
		serializableContainer.attackSpeedMultiplier = player.attackSpeedMultiplier;
		serializableContainer.blockInterval = player.blockInterval;

		serializableContainer.hasWeapon = player.hasWeapon;
		// Weapons are stored by their PrefabID id. A missing weapon, or one without a PrefabID, is
		// stored as -1, which LoadSerializableContainer treats as no weapon.
		if(player.currentWeapon1 != null && player.currentWeapon1.GetComponent<PrefabID>() != null)
			serializableContainer.currentWeapon1ID = 
				player.currentWeapon1.GetComponent<PrefabID>().id;
		else
			serializableContainer.currentWeapon1ID = -1;

		if(player.currentWeapon2 != null && player.currentWeapon2.GetComponent<PrefabID>() != null)
			serializableContainer.currentWeapon2ID = 
				player.currentWeapon2.GetComponent<PrefabID>().id;
		else
			serializableContainer.currentWeapon2ID = -1;
		
		serializableContainer.hostagesRescued = player.hostagesRescued;
		// maxHealth is truncated to int, so 97.8 is stored as 97.
		serializableContainer.maxHealth = (int)player.maxHealth;
        
        serializableContainer.minotaurusVelocity = MinotaurusVelocityMultiplier.multiplier;
        
		return serializableContainer;
	}
	
	private SerializableContainer LoadNextSceneContainer()
	{
		GameObject[] nextSceneContainers = GameObject.FindGameObjectsWithTag("NextSceneContainer");
		SerializableContainer serializableContainer = null;
        
        bool serializableContainerLoaded = false;
        foreach (GameObject go in nextSceneContainers) {
            if(!serializableContainerLoaded) {
                NextSceneContainer nextSceneContainer = go.GetComponent<NextSceneContainer>();							
                // Only the first container aimed at the loaded level is applied, and every
                // container found is destroyed whether it matched or not.
                if(nextSceneContainer.toLevelID == Application.loadedLevel) {
                    serializableContainer = nextSceneContainer.serializableContainer;
                    LoadSerializableContainer(serializableContainer);				    					
					serializableContainerLoaded = true;
                }
                
            }
			Destroy(go);
		}
        
		return serializableContainer;
	}
	
	private void LoadSerializableContainer(SerializableContainer serializableContainer)
	{
		player.attackStrengthMultiplier = serializableContainer.attackStrengthMultiplier;
		player.attackSpeedMultiplier = serializableContainer.attackSpeedMultiplier;
		player.blockInterval = serializableContainer.blockInterval;

		// With loadWeapons false, weapons are dropped even if the snapshot had them, and both
		// weapon slots become null.
		player.hasWeapon = loadWeapons && serializableContainer.hasWeapon;
		if(player.hasWeapon && serializableContainer.currentWeapon1ID != -1)
			player.AttachWeapon((GameObject)Instantiate(GetPrefab(serializableContainer.currentWeapon1ID)), true);
		else
			player.currentWeapon1 = null;

		if(player.hasWeapon && serializableContainer.currentWeapon2ID != -1)
			player.AttachWeapon((GameObject)Instantiate(GetPrefab(serializableContainer.currentWeapon2ID)), false);
		else
			player.currentWeapon2 = null;
		
		player.hostagesRescued = serializableContainer.hostagesRescued;
		player.maxHealth = serializableContainer.maxHealth;
        
        // A stored velocity below 0.5, including 0, is replaced by 1.25.
        MinotaurusVelocityMultiplier.multiplier = serializableContainer.minotaurusVelocity < 0.5f ? 1.25f : serializableContainer.minotaurusVelocity;
	}
	
	/// <summary>
	/// This only spawns the hand-off container; the scene load itself is started elsewhere.
	/// </summary>
	public virtual void OnLoadLevel(int levelID)
	{        
        if(savePlayerPropertiesOnLoadLevel)
		    CreateNextSceneContainer(levelID);
	}

	public virtual void SaveGame(SerializableContainer serializableContainer) {
		SaveLoadFile.Save(serializableContainer, Application.persistentDataPath, "savedGame.gd", typeof(SerializableContainer));	
	}
	
	public virtual void LoadGame()
	{
		// The loaded snapshot is handed over in a container aimed at its own level before that
		// level loads, so the new scene's Awake can apply it when loadPlayerPropertiesOnAwake is
		// set.
		SerializableContainer serializableContainer = (SerializableContainer)SaveLoadFile.Load(Application.persistentDataPath, "savedGame.gd", typeof(SerializableContainer));
		
        CreateNextSceneContainer(serializableContainer.levelID, serializableContainer);
		Application.LoadLevel(serializableContainer.levelID);
	}
}
