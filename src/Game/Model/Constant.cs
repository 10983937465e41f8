/*
 * Reads a named sheet constant, keeping the raw text along with its int and float readings. A
 * failed parse leaves that reading 0, so "2.5" gives intValue 0 and floatValue 2.5.
 */
using System;
using System.Globalization;
using Game.Model.Bindings;
using IntXLib;
using ZenroVex.Gdd;

namespace Game.Model {
	[Serializable]
	public class Constant {
		public string name;
		public string stringValue;
		public int intValue;
		public float floatValue;
		
		public Constant(Row row) {
			name = row.ParseString("name");
			stringValue = row.ParseString("value");
			int.TryParse(stringValue, out intValue);
			float.TryParse(stringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
		}
	}
}
