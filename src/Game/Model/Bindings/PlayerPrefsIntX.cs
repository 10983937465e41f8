/*
 * Stores an arbitrarily large IntX in PlayerPrefs as its decimal string. It is read once into a
 * cache, and the setter refreshes the cache and the stored string together.
 */
using System;

using IntXLib;
using UnityEngine;

namespace Game.Model.Bindings {
	[Serializable]
	public class PlayerPrefsIntX : PlayerPrefsProperty2<IntX, string> {
		[NonSerialized]
		private IntX cache;

		public PlayerPrefsIntX(string name, string defaultValue) : base(name, defaultValue) { }

		public PlayerPrefsIntX(string name, int defaultValue = 0) : base(name, defaultValue.ToString()) { }

		public override IntX Value {
			get {
				// The cache is NonSerialized, so after deserialization it starts null and is
				// reloaded from PlayerPrefs on the first read.
				if (cache == null)
					cache = new IntX(PlayerPrefs.GetString(Name, DefaultValue));

				return cache;
			}
			set {
				cache = new IntX(value);
				PlayerPrefs.SetString(Name, value.ToString());
			}
		}
	}
}
