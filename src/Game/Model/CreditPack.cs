/*
 * Defines a credit pack read from one sheet row. Its credit amount accepts shorthand like "10k
 * credits", and its purchase id gets an "ios." prefix on the iPhone player.
 */
using ZenroVex.Gdd;
using Game.Model.Bindings;
using IntXLib;
using System;
using UnityEngine;

namespace Game.Model {
	[Serializable]
	public class CreditPack {
		public string name;
		public string purchaseId;
		public IntX credits;

		public CreditPack(Row row) {
			name = row.ParseString("name");
			purchaseId = row.ParseString("purchaseId");
			credits = row.ParseCredits("credits");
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
	}
}
