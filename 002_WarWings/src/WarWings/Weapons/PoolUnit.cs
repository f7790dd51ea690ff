/*
 * Lets a pooled object send itself back to its owning Pool, either now or after a delay.
 */
using System;
using UnityEngine;

namespace WarWings.Weapons
{
	public class PoolUnit : MonoBehaviour
	{
		public Pool Pool;

		public bool IsEnabled
		{
			get { return gameObject.activeSelf; }
		}

		public void Hide()
		{
			// Does nothing when no Pool is assigned.
			if (Pool != null)
				Pool.Hide(this);
		}

		public void Hide(float delay, Action callback = null)
		{
			if (Pool != null)
				Pool.Hide(this, delay, callback);
		}
	}
}
