/*
 * Hands out objects by type name and takes them back; DDObjectPool implements it.
 */
using UnityEngine;

public interface IPoolService
{
		GameObject GetObjectForType (string objectType, bool reuse);

		void PoolObject (GameObject obj);
}
