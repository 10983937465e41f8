/*
 * Builds one achievement from a sheet row: its trigger event type, its target count and its
 * rewards. Its unlocked, claimed and notified flags are kept in PlayerPrefs, so they survive
 * restarts. Init subscribes CheckConditions to the data's progress event only while the
 * achievement is still locked. Init also resolves the reward boost name into Boosts entries.
 * CheckConditions unlocks the achievement once a matching event reports a value at or above
 * counter.
 */
using ZenroVex.Gdd;
using Game.Model.Bindings;
using System.Collections.Generic;
using IntXLib;
using System;

namespace Game.Model {
	[Serializable]
	public class Achievement {
		public string name;
		public AchievementType type;
		public IntX counter;

		public IntX rewardCoins;

		public string icon;

		public string rewardBoostName;
		public int rewardBoostCount;
		[NonSerialized]
		public List<Boosts> rewardBoosts;

		public PlayerPrefsBool unlocked;
		public PlayerPrefsBool claimed;

		public PlayerPrefsBool notified;


		public Achievement(Row row) {
			name = row.ParseString("name");
			// Enum.Parse throws if the event cell does not name an AchievementType member.
			type = (AchievementType)Enum.Parse(typeof(AchievementType), row.ParseString("event"));
			counter = row.ParseIntX("counter");
			rewardCoins = row.ParseIntX("rewardCoins");
			icon = row.ParseString("icon");
			rewardBoostName = row.ParseString("rewardBoost");
			rewardBoostCount = row.ParseInt("rewardBoostCount", 0);

			// The PlayerPrefs keys are built from name, so two achievements with the same name
			// would share their flags.
			unlocked = new PlayerPrefsBool($"Achievement[{name}].Unlocked", false);
			claimed = new PlayerPrefsBool($"Achievement[{name}].Claimed", false);
			notified = new PlayerPrefsBool($"Achievement[{name}].Notified", false);
		}

		public bool Unlocked {
			get {
				return unlocked;
			}
		}

		public bool Claimed {
			get {
				return claimed;
			}
		}

		public void Init(Data data) {
			if (!Unlocked)
				data.onAchievementProgress += CheckConditions;

			rewardBoosts = new List<Boosts>();
			foreach (Boost boost in data.boosts) {
				if (boost.name == rewardBoostName) {
					rewardBoosts.Add(new Boosts(boost, rewardBoostCount));
				}
			}
		}

		public void CheckConditions(AchievementType type, IntX value) {
			// The value is compared, not added up, so the caller must pass the running total. With
			// a counter of 100, reports of 40 and then 100 unlock the achievement on the second
			// report.
			if (this.type == type && value >= counter && !Unlocked) {
				unlocked.Value = true;
			}
		}

		public void Claim() {
			claimed.Value = true;
		}

		public void Notify() {
			notified.Value = true;
		}
	}
}
