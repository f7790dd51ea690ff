/*
 * Keeps a static list of object pools and hands out pooled units by pool name. The first
 * PoolManager to wake collects its child Pool components, becomes the instance and adds one pool
 * per distinct plane id in play. Any later PoolManager destroys its own GameObject. Get uses the
 * first pool whose name matches, and logs an error and returns null when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Weapons
{
	public class PoolManager : MonoBehaviour {
		static List<Pool> _pools;
		static PoolManager _instance;

		public int PoolsCount;
		public MediatorBase Mediator;
		public bool IsInitialized;

		public static PoolUnit Get(string poolName, Vector3 position, bool active = true)
		{
			// The loop returns on the first match, so only the first pool with this name is ever
			// used.
			foreach (Pool pool in _pools.Where(pool => pool.PoolName == poolName))
				return pool.Get(position, active);
			Debug.LogError("Error of getting pool. Pool named " + poolName + " not found.");
			return null;
		}

		public static PoolUnit Get(string poolName, Vector3 position, Quaternion rotation, bool active = true)
		{
			foreach (Pool pool in _pools.Where(pool => pool.PoolName == poolName))
				return pool.Get(position, rotation, active);
			Debug.LogError("Error of getting pool. Pool named " + poolName + " not found.");
			return null;
		}

		public static void HideAll()
		{
			foreach (Pool pool in _pools) 
				foreach (PoolUnit poolUnit in pool.Units)
					poolUnit.Hide();
		}

		public static void PrintPools()
		{
			foreach (Pool pool in _pools)
				Debug.Log(pool.PoolName);
		}

		static void AddPlanesToPool(MediatorBase mediator) {
			var allPlayersPlaneIds = new List<int>();

			// In a match, every player's plane ids are gathered with duplicates kept, and outside
			// a match the local player's own planes are used.
			if (GameContext.Instance.MatchContext != null) {
				foreach (var p in GameContext.Instance.MatchContext.GameParameters.Players) {
					allPlayersPlaneIds.AddRange(p.PlayerPlanesIds);
				}
			}
			else {
				allPlayersPlaneIds.AddRange(GameContext.Instance.Player.Planes.Select(p => p.PlaneId));
			}
			
			var distinctPlayersPlanesIds = allPlayersPlaneIds.Distinct();
			
			foreach (var planeId in distinctPlayersPlanesIds) {
				var modelId = mediator.NetworkManager.Storage.GetModelId(planeId);
				var poolObject = new GameObject();
				poolObject.AddComponent<Transform>();
				poolObject.transform.SetParent(_instance.transform);
				var pool = (Pool) poolObject.AddComponent(typeof(Pool));
				_pools.Add(pool);
				pool.Prefab = mediator.GetPlanePrefabFromResource(planeId);
				// Pools are named by model id, so if two plane ids share a model, Get returns
				// whichever of those pools was added first.
				poolObject.name = modelId.ToString();
				pool.SetPoolNameForced(modelId.ToString());
				// The pre-instantiation count is how many times the id appears. For example, ids
				// [7, 7, 9] give 2 units for plane 7 and 1 for plane 9.
				pool.PreInstantiateUnits = allPlayersPlaneIds
					.Where(id => id == planeId)
					.Select(id => id)
					.Count();
			}
		}

		void Awake () {
			if (_instance != null) {
				Destroy(gameObject);
			}
			else {
				_pools = GetComponentsInChildren<Pool>(true).ToList();
				PoolsCount = _pools.Count;
				_instance = this;
				AddPlanesToPool(Mediator);
			}
			// This is set on a duplicate instance too, even though that instance is being
			// destroyed.
			IsInitialized = true;
		}

	}
}
