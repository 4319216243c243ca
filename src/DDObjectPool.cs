using UnityEngine;
using System.Collections.Generic;

/**
 * DDObjectPool.
 * The scene's pool: hands out active copies of the prefabs it holds, by prefab name, and takes them back.
 * */
public class DDObjectPool : MonoBehaviour, IPoolService
{
		public static DDObjectPool Instance;

		public GameObject[] objectPrefabs;

		private Dictionary<string, List<GameObject>> _pooled = new Dictionary<string, List<GameObject>> ();

		private void Awake ()
		{
				Instance = this;
		}

		/// <summary>
		/// With reuse, a pooled copy is handed out again when there is one; otherwise a new copy is made.
		/// An unknown name gives null.
		/// </summary>
		public GameObject GetObjectForType (string objectType, bool reuse)
		{
				List<GameObject> pooled;
				if (reuse && _pooled.TryGetValue (objectType, out pooled) && pooled.Count > 0) {
						GameObject obj = pooled [pooled.Count - 1];
						pooled.RemoveAt (pooled.Count - 1);
						obj.SetActive (true);
						return obj;
				}
		
				foreach (GameObject prefab in objectPrefabs) {
						if (prefab.name == objectType) {
								GameObject obj = Instantiate (prefab) as GameObject;
								obj.name = objectType;
								obj.SetActive (true);
								return obj;
						}
				}
				return null;
		}

		public void PoolObject (GameObject obj)
		{
				obj.SetActive (false);
				obj.transform.parent = transform;
		
				if (!_pooled.ContainsKey (obj.name)) {
						_pooled [obj.name] = new List<GameObject> ();
				}
				_pooled [obj.name].Add (obj);
		}
}
