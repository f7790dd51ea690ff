/*
 * Keeps reusable instances of one prefab parented under this object, so callers take and return
 * units instead of instantiating and destroying them. Start names the pool and pre-creates
 * inactive units; Get hands out the first unit not enabled, creating one when none is free, and
 * Hide, at once or after a delay, moves a unit back under the pool and deactivates it. Each
 * hand-out and return raises a before and an after event.
 */
using System.Collections;
using System.Collections.Generic;
using MS.Data;
using UnityEngine;

namespace WarWings.Weapons
{
	/// <summary>
	/// Класс работы с пулом игровых объектов
	/// </summary>
	public class Pool : MonoBehaviour
	{
		/// <summary>
		/// Блок создания
		/// </summary>
		public GameObject Prefab;
		public int PreInstantiateUnits;
		
		/// <summary>
		/// Информация о пуле
		/// </summary>
		public string PoolName { get; private set; }
		
		/// <summary>
		/// Total units created, free or in use; Hide does not lower it.
		/// </summary>
		public int InPool;
		
		/// <summary>
		/// Юниты в пуле
		/// </summary>
		public readonly List<PoolUnit> Units = new List<PoolUnit>();
		
		/// <summary>
		/// События для работы со всеми юнитами пула
		/// </summary>
		public GameEvent<PoolUnit> UnitReadyToEnable	= new GameEvent<PoolUnit>();
		public GameEvent<PoolUnit> UnitEnabled			= new GameEvent<PoolUnit>();
		public GameEvent<PoolUnit> UnitReadyToDisable	= new GameEvent<PoolUnit>();
		public GameEvent<PoolUnit> UnitDisabled			= new GameEvent<PoolUnit>();
		
		/// <summary>
		/// Set by SetPoolNameForced so Start keeps that name; it only has effect if set before
		/// Start runs.
		/// </summary>
		private bool _useExternalName;

		/// <summary>
		/// Получение юнита из пула
		/// </summary>
		/// <param name="position"></param>
		/// <param name="active"></param>
		/// <returns></returns>
		public PoolUnit Get(Vector3 position, bool active)
		{
			var unit = GetUnit();
			
			// Listeners run before the unit is positioned and activated, so they see its old place
			// and state.
			this.UnitReadyToEnable.Invoke(unit);
			
			unit.transform.position   = position;
			
			unit.name                 = Prefab.name + "_(Enabled)";

			// Get leaves the parent unchanged, so a handed-out unit stays under the pool unless
			// moved elsewhere.
			unit.gameObject.SetActive(active);
			
			this.UnitEnabled.Invoke(unit);
			
			return unit;
		}

		public PoolUnit Get(Vector3 position, Quaternion rotation, bool active)
		{
			var unit = GetUnit();
			
			this.UnitReadyToEnable.Invoke(unit);
			
			unit.transform.position   = position;
			
			unit.transform.rotation   = rotation;
			
			unit.name                 = Prefab.name + "_(Enabled)";

			unit.gameObject.SetActive(active);
			
			this.UnitEnabled.Invoke(unit);
			
			return unit;
		}
		
		public void Hide(PoolUnit unit)
		{
			// Returning a unit that is not enabled is ignored, so a second Hide raises no events.
			if (!unit.IsEnabled)
			{
				return;
			}
			
			this.UnitReadyToDisable.Invoke(unit);
			
			unit.transform.position = this.transform.position;
			
			unit.transform.SetParent(this.transform);
			
			unit.name = Prefab.name + "_(Disabled)";

			unit.gameObject.SetActive(false);
			
			this.UnitDisabled.Invoke(unit);		
		}

		public void Hide(PoolUnit unit, float delay, System.Action callback = null)
		{
			// Returns at once; the callback runs only if the delayed hide actually happens.
			this.StartCoroutine(this.DelayedPut(unit, delay, callback));
		}

		public void SetPoolNameForced(string poolName)
		{
			this.PoolName = poolName;
			
			this._useExternalName = true;
		}
		
		/// <summary>
		/// Создание нового юнита в пуле
		/// </summary>
		/// <returns></returns>
		private PoolUnit CreateNewUnit()
		{
			var newUnit = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
			
			if (newUnit == null)
			{
				return null;
			}
			
			newUnit.transform.SetParent(transform);
			
			newUnit.name = Prefab.name + "_(Disabled)";

			newUnit.SetActive(false);

			var poolUnit = newUnit.AddComponent<PoolUnit>();
			
			poolUnit.Pool = this;
			
			Units.Add(poolUnit);

			this.InPool = Units.Count;
			
			return poolUnit;
		}

		private IEnumerator DelayedPut(PoolUnit unit, float delay, System.Action callback)
		{
			yield return new WaitForSeconds(delay);
			
			// During the wait the unit may have been destroyed or already returned; either case
			// ends without events or callback.
			if (unit == null || !unit.IsEnabled)
			{
				yield break;
			}
						
			this.UnitReadyToDisable.Invoke(unit);
			
			unit.transform.position = this.transform.position;
			
			unit.transform.SetParent(this.transform);
			
			unit.name = Prefab.name + "_(Disabled)";

			unit.gameObject.SetActive(false);

			this.UnitDisabled.Invoke(unit);
			
			if (callback != null)
			{
				callback();
			}
		}

	    /// <summary>
		/// Получение юнита
		/// </summary>
		/// <returns></returns>
		private PoolUnit GetUnit()
		{
			// Scans in creation order, skipping destroyed entries, which stay in Units: with units
			// 0 and 1 in use and 2 free, unit 2 is returned.
			foreach (var unit in Units)
			{
				if (unit != null && unit.gameObject != null)
				{
					if (!unit.IsEnabled)
					{
						return unit;
					}
				}
			}
			
			return CreateNewUnit();
		}

		/// <summary>
		/// Инициализация пула
		/// Предварительное создание юнитов
		/// </summary>
		private void Start()
		{
			if (Prefab != null)
			{
				if (!this._useExternalName)
				{
					this.PoolName = this.name = Prefab.name;
				}

				for (var i = 0; i < PreInstantiateUnits; i++)
				{
					CreateNewUnit();
				}
			}
			else
			{
				Debug.LogError("Error of instance units in pool " + name + "! Not found prefab.");
			}
		}
	}
}
