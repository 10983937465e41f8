/*
 * Defines a purchasable boost pack read from a sheet category. The category gives the name,
 * purchase id and credit price, and each row adds a boost name and count to two parallel lists.
 * Init turns those names into Boosts pairs. It must run again after deserialization, because
 * boosts is not serialized.
 */
using ZenroVex.Gdd;
using Game.Model.Bindings;
using System.Collections.Generic;
using IntXLib;
using UnityEngine;
using System;

namespace Game.Model {
	[Serializable]
	public class BoostPack {
		public string name;
		public string purchaseId;
		public IntX creditsPrice;
		public List<string> boostNames;
		public List<int> boostCounts;

		[NonSerialized]
		public List<Boosts> boosts;

		public BoostPack(Category category) {
			name = category.ParseString("name");
			purchaseId = category.ParseString("purchaseId");
			creditsPrice = category.ParseCredits("creditsPrice");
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
				// Only the iPhone player gets the "ios." prefix, so a stored id "pack1" becomes
				// "ios.pack1" there.
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					prefix = "ios.";
				}
				return prefix + purchaseId;
			}
		}

		public void Init(List<Boost> boosts) {
			this.boosts = new List<Boosts>();
			for (int i = 0; i < boostNames.Count; i++) {
				// List.Find returns null when no boost has the name, so such an entry holds a null
				// boost with its count.
				this.boosts.Add(new Boosts(boosts.Find(b => b.name == boostNames[i]), boostCounts[i]));
			}
		}
	}


	[Serializable]
	public class Boosts {
		public Boost boost;
		public int count;

		public Boosts(Boost boost, int count) {
			this.boost = boost;
			this.count = count;
		}
	}
}
