using System;

using UnityEngine;

namespace Game.Model.Bindings {
	/// <summary>
	/// Stored as an int: 1 for true, 0 for false.
	/// </summary>
	[Serializable]
	public class PlayerPrefsBool : PlayerPrefsProperty2<bool, bool> {
		public PlayerPrefsBool(string name, bool defaultValue) : base(name, defaultValue) { }

		public override bool Value {
			get {
				return PlayerPrefs.GetInt(Name, DefaultValue ? 1 : 0) != 0;
			}
			set {
				PlayerPrefs.SetInt(Name, value ? 1 : 0);
			}
		}
	}
}
