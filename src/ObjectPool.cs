using UnityEngine;

/**
 * ObjectPool.
 * ObjectPoolManager's other name for the scene's pool: the same DDObjectPool.
 * */
public static class ObjectPool
{
		public static IPoolService instance {
				get {
						return DDObjectPool.Instance;
				}
		}
}
