/*
 * Returns the DDObjectPool singleton when poolType is exactly that string, otherwise
 * ObjectPool.instance.
 */
using UnityEngine;

public class ObjectPoolManager {
	
	public static string poolType = "DDObjectPool";

	public static IPoolService Pool
	{
		get{
				if (poolType == "DDObjectPool") {
						return DDObjectPool.Instance;
				} else {
						return ObjectPool.instance;
				}
		}
	}

}
