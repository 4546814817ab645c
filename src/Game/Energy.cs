/*
 * Keeps a count of energy that is stored in game storage and refills one unit every five minutes
 * up to ten, using wall-clock UTC ticks. Value, Consume and Paused call Update first, so the count
 * catches up with elapsed time when it is read. Buying RemoveAds makes Consume always succeed and
 * stops Update from changing anything.
 */
using System;

namespace Game
{
	public class Energy
	{
		public Energy()
		{
			_value = Storage.Manager.Game.Energy;
			// A stored value above EnergyMaxValue is reset to EnergyLimit. A value between the
			// limit and that maximum is kept.
			if (_value > EnergyMaxValue) _value = EnergyLimit;
			_rechargeStartTime = Storage.Manager.Game.EnergyRechargeStartTime; _isRecharging = _value < EnergyLimit;
		}

		public int Value { get { Update(); return _value; } }

		public bool Consume()
		{
			if (UnlimitedEnergy) return true;

			if (_value > 0)
			{
				--_value; Storage.Manager.Game.Energy = _value; Update(); return true;
			}
			return false;
		}

		public bool Paused
		{
			get { return _paused; }
			set
			{
				// Update runs under the old pause state, so time up to this moment is counted by
				// the old rule.
				if (_paused == value) return; Update(); _paused = value;
			}
		}

		public void Restore(int count = 1)
		{
			// Can push the value past EnergyLimit. The next Update then stops recharging.
			_value += count; Storage.Manager.Game.Energy = _value;
		}

		public void ResetTimer()
		{
			_rechargeStartTime = DateTime.UtcNow.Ticks; Storage.Manager.Game.EnergyRechargeStartTime = _rechargeStartTime;
		}

		public string TimeLeft
		{
			get
			{
				// A countdown is shown only when energy is empty. Example: 150 seconds left gives
				// "02:30".
				if (_value > 0) return string.Empty;
				long now = DateTime.UtcNow.Ticks; if (_rechargeStartTime > now) return "--:--";
				long sec = (EnergyRechargeTime + _rechargeStartTime - now) / TimeSpan.TicksPerSecond;
				return string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
			}
		}

		private bool UnlimitedEnergy { get { return Storage.Manager.Purchases.RemoveAds; } }

		private void Update()
		{
			if (UnlimitedEnergy) return;

			long timeBefore = _currentTime; _currentTime = DateTime.UtcNow.Ticks;
			// While the recharge start lies after now, it is moved back one period and one unit is
			// removed for each step.
			while (_rechargeStartTime > _currentTime && _value > 0) { _rechargeStartTime -= EnergyRechargeTime; --_value; }

			if (_value >= EnergyLimit)
			{
				_isRecharging = false; return;
			}

			// A timer that was idle starts now, or at the saved start if that is later.
			if (!_isRecharging) { _isRecharging = true; _rechargeStartTime = Math.Max(_rechargeStartTime, _currentTime); }
			else if (Paused && timeBefore > 0) _rechargeStartTime += _currentTime - timeBefore;
			else
			{
				if ((_currentTime - _rechargeStartTime) < EnergyRechargeTime) return;
				// Example: value 7 with the start 12 minutes ago gives value 9, and the start
				// moves forward 10 minutes, so 2 minutes of progress carry over.
				while (_value < EnergyLimit && (_currentTime - _rechargeStartTime) >= EnergyRechargeTime) { _rechargeStartTime += EnergyRechargeTime; ++_value; }
				// Reaching the limit stops the timer, as above.
				if (_value >= EnergyLimit) _isRecharging = false;
			}
			Storage.Manager.Game.EnergyRechargeStartTime = _rechargeStartTime; Storage.Manager.Game.Energy = _value;
		}

		private const long EnergyRechargeTime = 5 * TimeSpan.TicksPerMinute;
		private const int EnergyLimit = 10;
		private const int EnergyMaxValue = 5000;
		private bool _paused, _isRecharging;
		private long _rechargeStartTime, _currentTime;
		private ObscuredInt _value;
	}
}
