/*
 * Keeps one named set of string values in memory and, when persistent, mirrors each one into
 * PlayerPrefs. Values are stored as ToString text, and the typed getters parse them back,
 * returning 0 or false when a value is missing or unreadable. Each value lives under its own
 * PlayerPrefs key, and a separate index key lists all IDs joined by '%' so that Load, run from the
 * constructor, can find them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StorageUnit
{	
		private string _key;
		private bool _persistent;
	
		private Dictionary<string , string> _variables;
	
		public string StorageKey {
				get {
						return _key;
				}
		}
		
		public StorageUnit(string pKey , bool pPersistent){
				_key = pKey;
				_persistent = pPersistent;
				_variables = new Dictionary<string , string>();
				Load();
		}

		public void Set (string pID, System.Object value, bool overwrite)
		{
				// Without overwrite an existing value is kept, but the current value is still
				// written out when the unit is persistent.
				if (!Has (pID) || overwrite) {
						_variables [pID] = value.ToString ();
				}
				if (_persistent) {
						SaveValue (pID);
				}
		}

		public bool Has (string pID)
		{
				return _variables.ContainsKey (pID);
		}

		public string GetString (string pID)
		{
				if (Has (pID)) {
						return _variables [pID];
				}
				return string.Empty;
		}

		public int GetInt (string pID)
		{
				if (!Has (pID)) {
						return 0;
				}
				int value = 0;
				int.TryParse (_variables [pID], out value);
				return value;
		}

		public float GetFloat (string pID)
		{
				if (!Has (pID)) {
						return 0;
				}
				float value = 0;
				float.TryParse (_variables [pID], out value);
				return value;
		}

		public bool GetBool (string pID)
		{
				if (!Has (pID)) {
						return false;
				}
				bool value = false;
				bool.TryParse (_variables [pID], out value);
				return value;
		}

		/// <summary>
		/// Removes each saved value key, then empties memory; a non-persistent unit is left
		/// untouched.
		/// </summary>
		public void Delete ()
		{			
				if (!_persistent) {
						return;
				}
				
				foreach (KeyValuePair<string,string> v in _variables) {
						PlayerPrefs.DeleteKey (GetSaveKey (v.Key));
				}
				
				_variables = new Dictionary<string,string> ();
		}
		
		public void Delete (string pID)
		{
				if (!Has (pID) || !_persistent) {
						return;
				}
				
				PlayerPrefs.DeleteKey (GetSaveKey (pID));
				_variables.Remove (pID);
		}

		private void SaveValue (string pID)
		{
				if (!_persistent) {
						return;
				}
		
				// The whole index is rewritten on each save. For unit key "settings" the index key
				// is "_evrira_allkeys_settings", and ID "a" is stored under "_evrira_settings_a".
				PlayerPrefs.SetString (GetSaveKey (pID), _variables [pID]);
				string keys = string.Empty;
				foreach (KeyValuePair<string,string> v in _variables) {
						keys += v.Key + "%";
				}
				PlayerPrefs.SetString ("_evrira_allkeys_" + _key, keys);
		}
		
		private void Load ()
		{
		
				if (!_persistent) {
						return;
				}
		
				string allKey = "_evrira_allkeys_" + _key;
		
				if (!PlayerPrefs.HasKey (allKey)) {
						return;
				}
		
				string[] keys = PlayerPrefs.GetString (allKey).Split ('%');
		
				foreach (String key in keys) {
						string saveKey = GetSaveKey (key);
						// IDs in the index whose own value key is gone are skipped.
						if (PlayerPrefs.HasKey (saveKey)) {
								_variables.Add (key, PlayerPrefs.GetString (saveKey));
						}					
				}
		}
		
		private string GetSaveKey (string pID)
		{
				return "_evrira_" + _key + "_" + pID;
		}
		
		public Dictionary<string,string> GetAll() {
				// Returns the live dictionary, not a copy, so edits made through it are not saved.
				return _variables;
		}
}
