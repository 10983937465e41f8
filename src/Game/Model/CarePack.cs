/*
 * Defines a purchasable care pack from a sheet category, holding credits, coins and boosts listed
 * one per row. Like BoostPack, it keeps the boost names and counts in parallel lists, and Init
 * resolves them into Boosts once the boost list exists.
 */
using ZenroVex.Gdd;
using Game.Model.Bindings;
using System.Collections.Generic;
using IntXLib;
using UnityEngine;
using System;

namespace Game.Model {
	[Serializable]
	public class CarePack {
		public string name;
		public string purchaseId;
		public IntX credits;
		public IntX coins;
		public List<string> boostNames;
		public List<int> boostCounts;

		[NonSerialized]
		public List<Boosts> boosts;

		public CarePack(Category category) {
			name = category.ParseString("name");
			purchaseId = category.ParseString("purchaseId");
			credits = category.ParseCredits("credits");
			coins = category.ParseCoins("coins");
			boostNames = new List<string>();
			boostCounts = new List<int>();
			foreach (Row row  in category) {
				boostNames.Add(row.ParseString("boost"));
				boostCounts.Add(row.ParseInt("count", 0));
			}
		}

		public string PurchaseId {
			get {
				string prefix = String.Empty;
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					prefix = "ios.";
				}
				return prefix + purchaseId;
			}
		}

		public void Init(List<Boost> boosts) {
			this.boosts = new List<Boosts>();
			for (int i = 0; i < boostNames.Count; i++) {
				// Index i pairs each name with its count. A name with no matching boost yields a
				// null boost.
				this.boosts.Add(new Boosts(boosts.Find(b => b.name == boostNames[i]), boostCounts[i]));
			}
		}
	}
}
