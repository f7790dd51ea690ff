/*
 * Moves a value toward a target around a cycle of length period, such as an angle, and always
 * takes the shorter way. _delta holds the remaining distance as a positive number and
 * _interpolateDir holds its sign.
 */
using UnityEngine;

namespace WarWings.Utils
{
	public class PeriodicalInterpolatingValue
	{
		private float _interpolateDir = 1f;
		private float _val;
		private float _target;
		private float _speed;
		private float _period = 1f;

		private float _delta;

		public float val
		{
			get { return _val; }
			set
			{
				if (_val == value)
					return;

				_val = GetPositivePeriodicalValue(value);
				_interpolateDir = CalcDeltaAndGetDirection();
			}
		}
		public float target
		{
			get { return _target; }
			set
			{
				if (_target == value)
					return;

				_target = GetPositivePeriodicalValue(value);
				_interpolateDir = CalcDeltaAndGetDirection();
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
		public float period
		{
			get { return _period; }
			set
			{
				_period = Mathf.Abs(value);
			}
		}

		public float delta
		{
			get { return _delta; }
		}

		public PeriodicalInterpolatingValue(float val, float period, float speed)
		{
			Init(val, val, period, speed);
		}

		/// <summary>
		/// Unlike the val and target setters, Init stores val and target without wrapping them into
		/// the period.
		/// </summary>
		public void Init(float val, float target, float period, float speed)
		{
			_val = val;
			_target = target;
            _speed = speed;
            _period = Mathf.Abs(period);
            _interpolateDir = CalcDeltaAndGetDirection();
        }

		public bool UpdateValue(float dt)
		{
			if (_delta == 0 || _speed <= 0f)
				return false;

			// Period 360, val 350, target 10, speed 10, dt 1: the step of 10 is below the 20 left,
			// so delta becomes 10 and val wraps from 360 to 0. The next step reaches the target.
			var valStep = dt * _speed;
			if (valStep >= _delta)
			{
				_delta = 0f;
				_val = _target;
			}
			else
			{
				_delta -= valStep;
				_val = GetPositivePeriodicalValue(_val + _interpolateDir * valStep);
			}

			return true;
		}

		private float CalcDeltaAndGetDirection()
		{
			_delta = _target - _val;

			// Period 360, val 350, target 10: the raw delta of -340 is more than half a cycle, so
			// it becomes 20 with direction +1.
			if (_period > 0f && Mathf.Abs(_delta) > _period / 2f)
			{
				if (_delta < 0f)
				{
					_delta = _period + _delta;
				}
				else
				{
					_delta -= _period;
				}
			}

			var dir = (_delta > 0) ? 1 : -1;
			_delta = Mathf.Abs(_delta);

			return dir;
		}

		private float GetPositivePeriodicalValue(float inVal)
		{
			var v = Mathf.Abs(inVal);
			if (_period <= 0f)
				return v;

		    var cycles = v / _period;
		    var dCycles = cycles - (int)cycles;

		    // Negative inputs count back from the period, so -90 gives 270. A period of zero only
		    // drops the sign.
		    return (inVal >= 0f ? dCycles : 1 - dCycles) * _period;
		}
	}
}
