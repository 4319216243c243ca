using UnityEngine;


/**
 * fgStorage.
 * Static class that handles the saving of data.
 * 
 * There are four types of storage that come with fgStorage:
 * 
 * 1. Settings
 * 2. Statistics
 * 3. Persistent
 * 4. Temporary
 * 
 * It's up to the developer to decide which storage to use depending on the situation.
 * No need to instantiate fgStorage since its storages are static.
 * Ex of use: fgStorage.persistent.Set("saveID" , "stuff I want to save" , true);
 * */

public class fgStorage
{
	//Never clears
    public static StorageUnit settings = new StorageUnit("settings", true);
	//Never clears
    public static StorageUnit statistics = new StorageUnit("statistics", true);
	
	//Saves data until storage is cleared
    public static StorageUnit persistent = new StorageUnit("persistent", true);
	
	//Saves data only during runtime
    public static StorageUnit temporary = new StorageUnit("temporary", false);
}
