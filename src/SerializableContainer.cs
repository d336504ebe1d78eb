/*
 * A serializable snapshot of player progress, passed between scenes and written to the save file;
 * both weapon ids start at -1, meaning no weapon.
 */
using System;

[Serializable]
public class SerializableContainer
{
	public int levelID;
	
	public float attackStrengthMultiplier;
	public float attackSpeedMultiplier;
	public float blockInterval;

	public bool hasWeapon;
	public int currentWeapon1ID;
	public int currentWeapon2ID;
	
	public int[] inventoryIDs;
	
	public int hostagesRescued;
	public int maxHealth;
    public int maxWave;
    public float minotaurusVelocity;
    
    public SerializableContainer() {
        this.currentWeapon1ID = -1;
        this.currentWeapon2ID = -1;
    }
}
