/*
 * Describes a timed boost read from a sheet row, with its owned count and remaining time kept in
 * PlayerPrefs. Activate spends one from the count and restarts the timer at the full duration.
 * ReduceTimer counts the timer down, and the boost is Active while time remains.
 */
using System;
using Game.Model.Bindings;
using IntXLib;
using ZenroVex.Gdd;
using UnityEngine;

namespace Game.Model {
	[Serializable]
	public class Boost : ITimer{
		public PlayerPrefsFloat remainingTime;
		public string name;
		public string sprite;
		public long rate;
		public float time;
		public float dailyRewardChance;
		public PlayerPrefsInt count;

		public Boost(Row row) {
			name = row.ParseString("name");
			sprite = row.ParseString("sprite");
			rate = row.ParseInt("rate", 0);
			time = row.ParseTime("time");
			count = new PlayerPrefsInt($"Boost[{name}].Count", row.ParseInt("startCount", 0));
			remainingTime = new PlayerPrefsFloat($"Boost[{name}].RemainingTime", 0f);
			dailyRewardChance = row.ParsePercents("dailyRewardChance");
		}

		public float RemainingTime {
			get {
				return remainingTime;
			}
		}

		public bool Available {
			get {
				return count > 0;
			}
		}

		public bool Active {
			get {
				return remainingTime > 0f;
			}
		}

		public void ReduceTimer(float value) {
			// Flooring at zero makes Active turn false exactly when time runs out: 3 seconds left
			// minus 5 gives 0.
			remainingTime.Value = Mathf.Max(0f, remainingTime - value);
		}

		public void Activate() {
			count.Value--;
			remainingTime.Value = time;
		}
	}
}
