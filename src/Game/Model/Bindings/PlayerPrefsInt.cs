/*
 * An int kept in PlayerPrefs under its name, read as the default until it is first set.
 */
using System;

using UnityEngine;

namespace Game.Model.Bindings {
	[Serializable]
	public class PlayerPrefsInt : PlayerPrefsProperty2<int, int> {
		public PlayerPrefsInt(string name, int defaultValue) : base(name, defaultValue) { }

		public override int Value {
			get {
				return PlayerPrefs.GetInt(Name, DefaultValue);
			}
			set {
				PlayerPrefs.SetInt(Name, value);
			}
		}
	}
}
