/*
 * A float kept in PlayerPrefs under its name, read as the default until it is first set.
 */
using System;

using UnityEngine;

namespace Game.Model.Bindings {
	[Serializable]
	public class PlayerPrefsFloat : PlayerPrefsProperty2<float, float> {
		public PlayerPrefsFloat(string name, float defaultValue) : base(name, defaultValue) { }

		public override float Value {
			get {
				return PlayerPrefs.GetFloat(Name, DefaultValue);
			}
			set {
				PlayerPrefs.SetFloat(Name, value);
			}
		}
	}
}
