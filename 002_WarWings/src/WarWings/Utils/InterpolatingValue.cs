/*
 * Moves a float toward a target at a fixed rate per second each time UpdateValue is called. It
 * keeps the remaining gap in _delta and the sign of each step in _interpolateDir.
 */
using UnityEngine;

namespace WarWings.Utils
{
	public class InterpolatingValue
	{
		private float _interpolateDir = 1;
		private float _val;
		private float _target;
		private float _speed;

		private float _delta;

		public float val
		{
			get { return _val; }
			set
			{
				_val = value;
				_delta = _target - _val;
				_interpolateDir = (_delta < 0) ? 1 : -1;
			}
		}
		public float target
		{
			get { return _target; }
			set
			{
				_target = value;
				_delta = _target - _val;
				_interpolateDir = (_delta < 0) ? 1 : -1;
			}
		}
		public float speed
		{
			get { return _speed; }
			set
			{
				if (value < 0f)
				{
					Debug.LogError("InterpolatingValue speed can't ve less than zero");
					_speed = 0f;
				}
				else
				{
					_speed = value;
				}
			}
		}

		public InterpolatingValue(float val, float speed)
		{
			Init(val, val, speed);
		}

		public void Init(float val, float target, float speed)
		{
			_val = val;
			_target = target;
			_speed = speed;
			_delta = _target - _val;
			_interpolateDir = (_delta < 0) ? 1 : -1;
		}

		/// <summary>
		/// Example: val 0, target 10 and speed 5 give delta 10 and direction -1. With dt 1, delta
		/// drops to 5, so val is 5. The next step crosses zero and snaps val to 10, and later calls
		/// return false.
		/// </summary>
		public bool UpdateValue(float dt)
		{
			if (_delta == 0f || _speed <= 0f)
				return false;

			_delta += _interpolateDir * dt * _speed;
			if (_interpolateDir > 0 && _delta >= 0f || _interpolateDir < 0 && _delta <= 0f)
			{
				_val = _target;
				_delta = 0f;
			}

			// The delta left is target minus value.
			_val = _target - _delta;
			return true;
		}
	}
}
