/*
 * Turns sheet cells written in shorthand into numbers: amounts with scale suffixes such as "15k",
 * optional unit words like "coins", percentages, time spans like "1.5h" and dash-separated ranges.
 * Every parser goes through ParseNumericSequence, which splits the cell and normalises each piece.
 * It then strips the unit word and the scale suffix, returning the digits paired with a
 * multiplier. The typed wrappers multiply the two and turn malformed input into zero. Range<T>
 * draws a random value between two bounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using IntXLib;
using ZenroVex.Gdd;
using UnityEngine;

namespace Game.Model.Bindings {
	[Serializable]
	public class Range<T> where T : IntX {
		public T min;
		public T max;

		public Range(T min, T max) {
			this.min = min;
			this.max = max;
		}
		

		public IntX Random() {
            // Random.value lies in [0,1], and the product is computed in float and truncated. With
            // min 100, max 200 and value 0.25, the result is 100 + 25 = 125. Large spans lose
            // precision, and the clamps below keep the result within [min, max].
            var result = min + (IntX)(long)((long)(max - min) * UnityEngine.Random.value);
			if (result < min)
				return min;

			if (result > max)
				return max;

			return result;
		}
	}


	public static class SheetXExtensions {
		/// <summary>
		/// Scale suffixes for amounts, keyed in lowercase. Several spellings share one power, e.g.
		/// "kk", "m" and "mil" are all 10^6.
		/// </summary>
		private static Dictionary<string, IntX> currencyMultipliers;

		/// <summary>
		/// A separate table, because here "s", "m" and "d" mean seconds, minutes and days, while
		/// for amounts they mean 10^21, 10^6 and 10^33.
		/// </summary>
		private static Dictionary<string, IntX> timeMultipliers;


		/// <summary>
		/// Dictionary.Add throws on a repeated key, so a duplicated alias here would make this type
		/// fail to initialise.
		/// </summary>
		static SheetXExtensions() {
			currencyMultipliers = new Dictionary<string, IntX>();
			currencyMultipliers.Add("k", IntX.Pow(10, 3));
			currencyMultipliers.Add("kk", IntX.Pow(10, 6));
			currencyMultipliers.Add("m", IntX.Pow(10, 6));
			currencyMultipliers.Add("mil", IntX.Pow(10, 6));
			currencyMultipliers.Add("million", IntX.Pow(10, 6));
			currencyMultipliers.Add("millions", IntX.Pow(10, 6));
			currencyMultipliers.Add("b", IntX.Pow(10, 9));
			currencyMultipliers.Add("bil", IntX.Pow(10, 9));
			currencyMultipliers.Add("billion", IntX.Pow(10, 9));
			currencyMultipliers.Add("billions", IntX.Pow(10, 9));
			currencyMultipliers.Add("t", IntX.Pow(10, 12));
			currencyMultipliers.Add("tril", IntX.Pow(10, 12));
			currencyMultipliers.Add("trillion", IntX.Pow(10, 12));
			currencyMultipliers.Add("trillions", IntX.Pow(10, 12));
			currencyMultipliers.Add("q", IntX.Pow(10, 15));
			currencyMultipliers.Add("quad", IntX.Pow(10, 15));
			currencyMultipliers.Add("quadrillion", IntX.Pow(10, 15));
			currencyMultipliers.Add("quadrillions", IntX.Pow(10, 15));
			currencyMultipliers.Add("quintillion", IntX.Pow(10, 18));
			currencyMultipliers.Add("quintilion", IntX.Pow(10, 18));
			currencyMultipliers.Add("quin", IntX.Pow(10, 18));
			currencyMultipliers.Add("qn", IntX.Pow(10, 18));
			currencyMultipliers.Add("sextillion", IntX.Pow(10, 21));
			currencyMultipliers.Add("sextilion", IntX.Pow(10, 21));
			currencyMultipliers.Add("sex", IntX.Pow(10, 21));
			currencyMultipliers.Add("s", IntX.Pow(10, 21));
			currencyMultipliers.Add("septillion", IntX.Pow(10, 24));
			currencyMultipliers.Add("septilion", IntX.Pow(10, 24));
			currencyMultipliers.Add("sept", IntX.Pow(10, 24));
			currencyMultipliers.Add("sep", IntX.Pow(10, 24));
			currencyMultipliers.Add("sp", IntX.Pow(10, 24));
			currencyMultipliers.Add("octillion", IntX.Pow(10, 27));
			currencyMultipliers.Add("octilion", IntX.Pow(10, 27));
			currencyMultipliers.Add("oct", IntX.Pow(10, 27));
			currencyMultipliers.Add("oc", IntX.Pow(10, 27));
			currencyMultipliers.Add("o", IntX.Pow(10, 27));
			currencyMultipliers.Add("nonillion", IntX.Pow(10, 30));
			currencyMultipliers.Add("nonilion", IntX.Pow(10, 30));
			currencyMultipliers.Add("non", IntX.Pow(10, 30));
			currencyMultipliers.Add("n", IntX.Pow(10, 30));
			currencyMultipliers.Add("decillion", IntX.Pow(10, 33));
			currencyMultipliers.Add("decilion", IntX.Pow(10, 33));
			currencyMultipliers.Add("dec", IntX.Pow(10, 33));
			currencyMultipliers.Add("d", IntX.Pow(10, 33));
			currencyMultipliers.Add("undecillion", IntX.Pow(10, 36));
			currencyMultipliers.Add("undecilion", IntX.Pow(10, 36));
			currencyMultipliers.Add("undec", IntX.Pow(10, 36));
			currencyMultipliers.Add("ud", IntX.Pow(10, 36));
			currencyMultipliers.Add("duodecillion", IntX.Pow(10, 39));
			currencyMultipliers.Add("duodecilion", IntX.Pow(10, 39));
			currencyMultipliers.Add("duodec", IntX.Pow(10, 39));
			currencyMultipliers.Add("dd", IntX.Pow(10, 39));
			currencyMultipliers.Add("tredecillion", IntX.Pow(10, 42));
			currencyMultipliers.Add("tredecilion", IntX.Pow(10, 42));
			currencyMultipliers.Add("tredec", IntX.Pow(10, 42));
			currencyMultipliers.Add("td", IntX.Pow(10, 42));
			currencyMultipliers.Add("quattuordecillion", IntX.Pow(10, 45));
			currencyMultipliers.Add("quattuordecilion", IntX.Pow(10, 45));
			currencyMultipliers.Add("quattuordec", IntX.Pow(10, 45));
			currencyMultipliers.Add("quatuordecillion", IntX.Pow(10, 45));
			currencyMultipliers.Add("quatuordecilion", IntX.Pow(10, 45));
			currencyMultipliers.Add("quatuordec", IntX.Pow(10, 45));
			currencyMultipliers.Add("qdec", IntX.Pow(10, 45));
			currencyMultipliers.Add("qd", IntX.Pow(10, 45));
			currencyMultipliers.Add("quindecillion", IntX.Pow(10, 48));
			currencyMultipliers.Add("quindecilion", IntX.Pow(10, 48));
			currencyMultipliers.Add("quindec", IntX.Pow(10, 48));
			currencyMultipliers.Add("qnd", IntX.Pow(10, 48));
			currencyMultipliers.Add("sexdecillion", IntX.Pow(10, 51));
			currencyMultipliers.Add("sexdecilion", IntX.Pow(10, 51));
			currencyMultipliers.Add("sexdec", IntX.Pow(10, 51));
			currencyMultipliers.Add("sd", IntX.Pow(10, 51));
			currencyMultipliers.Add("septendecillion", IntX.Pow(10, 54));
			currencyMultipliers.Add("septendecilion", IntX.Pow(10, 54));
			currencyMultipliers.Add("septendec", IntX.Pow(10, 54));
			currencyMultipliers.Add("septdecillion", IntX.Pow(10, 54));
			currencyMultipliers.Add("septdecilion", IntX.Pow(10, 54));
			currencyMultipliers.Add("septdec", IntX.Pow(10, 54));
			currencyMultipliers.Add("sepdecillion", IntX.Pow(10, 54));
			currencyMultipliers.Add("sepdecilion", IntX.Pow(10, 54));
			currencyMultipliers.Add("sepdec", IntX.Pow(10, 54));
			currencyMultipliers.Add("spd", IntX.Pow(10, 54));
			currencyMultipliers.Add("octodecillion", IntX.Pow(10, 57));
			currencyMultipliers.Add("octodecilion", IntX.Pow(10, 57));
			currencyMultipliers.Add("octodec", IntX.Pow(10, 57));
			currencyMultipliers.Add("octdecillion", IntX.Pow(10, 57));
			currencyMultipliers.Add("octdecilion", IntX.Pow(10, 57));
			currencyMultipliers.Add("octdec", IntX.Pow(10, 57));
			currencyMultipliers.Add("od", IntX.Pow(10, 57));
			currencyMultipliers.Add("novemdecillion", IntX.Pow(10, 60));
			currencyMultipliers.Add("novemdecilion", IntX.Pow(10, 60));
			currencyMultipliers.Add("novemdec", IntX.Pow(10, 60));
			currencyMultipliers.Add("novdecillion", IntX.Pow(10, 60));
			currencyMultipliers.Add("novdecilion", IntX.Pow(10, 60));
			currencyMultipliers.Add("novdec", IntX.Pow(10, 60));
			currencyMultipliers.Add("nd", IntX.Pow(10, 60));
			currencyMultipliers.Add("vigintillion", IntX.Pow(10, 63));
			currencyMultipliers.Add("vigintilion", IntX.Pow(10, 63));
			currencyMultipliers.Add("vig", IntX.Pow(10, 63));
			currencyMultipliers.Add("v", IntX.Pow(10, 63));

			timeMultipliers = new Dictionary<string, IntX>();
			timeMultipliers.Add("s", 1);
			timeMultipliers.Add("sec", 1);
			timeMultipliers.Add("secs", 1);
			timeMultipliers.Add("second", 1);
			timeMultipliers.Add("seconds", 1);
			timeMultipliers.Add("m", 60);
			timeMultipliers.Add("min", 60);
			timeMultipliers.Add("mins", 60);
			timeMultipliers.Add("minute", 60);
			timeMultipliers.Add("minutes", 60);
			timeMultipliers.Add("h", 3600);
			timeMultipliers.Add("hr", 3600);
			timeMultipliers.Add("hrs", 3600);
			timeMultipliers.Add("hour", 3600);
			timeMultipliers.Add("hours", 3600);
			timeMultipliers.Add("d", 86400);
			timeMultipliers.Add("day", 86400);
			timeMultipliers.Add("days", 86400);
		}

		/// <summary>
		/// Splits the cell on the separators and returns one (digits, multiplier) pair per piece.
		/// The digit text is not checked here; the callers' parsing decides what is accepted.
		/// </summary>
		private static List<KeyValuePair<string, IntX>> ParseNumericSequence(this Row row, string column, Dictionary<string, IntX> suffixes, string[] measures, char[] separators) {
			var result = new List<KeyValuePair<string, IntX>>();
		    
			var sequence = row.ParseSequence(column, s => s, separators);
			foreach (var s in sequence) {
				// Dropping spaces and commas and lowering case makes "2 Million" and "2million"
				// read alike, and "1,000" read as "1000".
				string v = s.Replace(" ", string.Empty).Replace(",", string.Empty).ToLower();
				IntX multiplier = 1;

				// Unit words are stripped before scale suffixes, so "15k coins" leaves "15k".
				// "coin" does not match "coins"; the later "coins" entry handles it.
				foreach (var measure in measures) {
					if (v.EndsWith(measure.ToLower())) {
						v = v.Substring(0, v.Length - measure.Length);
					}
				}

				foreach (var suffix in suffixes) {
					if (v.EndsWith(suffix.Key.ToLower())) {
						// A suffix counts only when a non-letter precedes it. In "2million" the
						// key "n" is skipped, because 'o' precedes it, and "million" applies. In
						// "5kk", "kk" applies rather than "k". All keys are letters, so after one
						// strip nothing else matches.
						if (v.Length > suffix.Key.Length && Char.IsLetter(v[v.Length - suffix.Key.Length - 1])) {
							continue;
						}

						multiplier = suffix.Value;
						v = v.Substring(0, v.Length - suffix.Key.Length);
					}
				}

				// With no suffix the multiplier stays 1, e.g. "250" yields ("250", 1).
				result.Add(new KeyValuePair<string, IntX>(v, multiplier));
			}
		    
			return result;
		}
		
		private static IntX ParseIntX(this Row row, string column, string[] measures) {
			var sequence = row.ParseNumericSequence(column, currencyMultipliers, measures, new char[] { });
			// Any count other than exactly one gives zero. Exceptions from building the IntX are
			// not caught and reach the callers of ParseCoins and ParseCredits.
			if (sequence.Count != 1) {
				return new IntX(0);
			}
		    
			return new IntX(sequence[0].Key) * sequence[0].Value;
		
		}

		private static float ParseFloat(this Row row, string column, string[] measures) {
			var sequence = row.ParseNumericSequence(column, currencyMultipliers, measures, new char[] { });
			if (sequence.Count != 1) {
				return 0f;
			}
		    
			// The multiplier becomes a float through its decimal text. The digits use the
			// invariant culture, so "12.5" always reads with a dot.
			return float.Parse(sequence[0].Key, CultureInfo.InvariantCulture) * float.Parse(sequence[0].Value.ToString());
		}

		/// <summary>
		/// Unit-free amount parser that logs any exception with the raw cell and returns zero. For
		/// example, "15k" gives 15000.
		/// </summary>
		public static IntX ParseIntX(this Row row, string column) {
			try {
				var sequence = row.ParseNumericSequence(column, currencyMultipliers, new string[]{}, new char[] { });
				if (sequence.Count != 1) {
					return new IntX(0);
				}

				return new IntX(sequence[0].Key) * sequence[0].Value;
            }
			catch(Exception) {
				Debug.Log("IntX failed to parse " + row.ParseString(column));
				return new IntX(0);
			}
		}

		/// <summary>
		/// Both singular and plural forms are listed, because stripping matches by ending only.
		/// </summary>
		private static string[] coinMeasures = new string[] { "coin", "coins" };

		public static IntX ParseCoins(this Row row, string column) {
			return row.ParseIntX(column, coinMeasures);
		}

		private static string[] creditMeasures = new string[] { "credit", "credits" };

		public static IntX ParseCredits(this Row row, string column) {
			return row.ParseIntX(column, creditMeasures);
		}

		private static string[] percentMeasures = new string[] { "%" };

		/// <summary>
		/// "12.5%" gives 0.125, and a bare "50" also gives 0.5.
		/// </summary>
		public static float ParsePercents(this Row row, string column) {
			return row.ParseFloat(column, percentMeasures) / 100f;
		}

		private static IntXRange ParseIntXRange(this Row row, string column, string[] measures) {
			// Splits on '-': "10k-20k coins" gives the pieces "10k" and "20kcoins", which make the
			// range 10000 to 20000.
			var sequence = row.ParseNumericSequence(column, currencyMultipliers, measures, new char[] { '-' });
			if (sequence.Count < 1) {
				return new IntXRange(new IntX(0), new IntX(0));
			}

			// A single value is duplicated, so "500" gives 500 to 500. Pieces past the second are
			// ignored.
			if (sequence.Count == 1) {
				sequence.Add(sequence[0]);
			}

			return new IntXRange(new IntX(sequence[0].Key) * sequence[0].Value, new IntX(sequence[1].Key) * sequence[1].Value);
		}

		public static IntXRange ParseCoinRange(this Row row, string column) {
			return row.ParseIntXRange(column, coinMeasures);
		}

		public static IntXRange ParseCreditRange(this Row row, string column) {
			return row.ParseIntXRange(column, creditMeasures);
		}

		/// <summary>
		/// Returns seconds: "1.5h" strips "h" (3600) and leaves "1.5", giving 5400.
		/// </summary>
		public static float ParseTime(this Row row, string column) {
			var sequence = row.ParseNumericSequence(column, timeMultipliers, new string[]{}, new char[] { });
			if (sequence.Count != 1) {
				return 0f;
			}

			float value = 0;
			// A failed parse leaves value at 0, so unreadable text gives 0 seconds instead of
			// throwing.
			float.TryParse(sequence[0].Key, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		    
			return value * float.Parse(sequence[0].Value.ToString());
		}
	}
}
