using System;

using UnityEngine;

namespace Game.Model.Bindings {
	/// <summary>
	/// A value kept in PlayerPrefs under a name, of type T, with a default of type S used until
	/// it is set. It reads as its value wherever a T is expected.
	/// </summary>
	[Serializable]
	public abstract class PlayerPrefsProperty2<T, S> {
		[SerializeField]
		private string name;
		[SerializeField]
		private S defaultValue;

		protected PlayerPrefsProperty2(string name, S defaultValue) {
			this.name = name;
			this.defaultValue = defaultValue;
		}

		protected string Name {
			get {
				return name;
			}
		}

		protected S DefaultValue {
			get {
				return defaultValue;
			}
		}

		public abstract T Value { get; set; }

		public static implicit operator T(PlayerPrefsProperty2<T, S> p) {
			return p.Value;
		}

		/// <summary>
		/// The value's text, so views can print the wrapper itself.
		/// </summary>
		public override string ToString() {
			return Value.ToString();
		}
	}
}
