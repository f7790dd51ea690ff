/*
 * Extension methods that return a GameObject to its pool by calling Hide on its PoolUnit, either
 * now or after a delay with an optional callback. A null object is only logged, as a warning or an
 * error.
 */
using System;
using UnityEngine;

namespace WarWings.Weapons
{
	public static class ObjectPoolExtensions {
		public static void Put(this GameObject obj) {
			if(obj != null) 
				obj.GetComponent<PoolUnit>().Hide();
			else
				Debug.LogWarning("Put unit to pool error! Object is null.");
		}

		public static void Put(this GameObject obj, float delay) {
			if (obj != null)
				obj.GetComponent<PoolUnit>().Hide(delay, null);
			else
				Debug.LogError("Put unit to pool error! Object is null.");
		}
		
		public static void Put(this GameObject obj, float delay, Action callback) {
			if (obj != null)
				obj.GetComponent<PoolUnit>().Hide(delay, callback);
			else
				Debug.LogError("Put unit to pool error! Object is null.");
		}
	}
}
