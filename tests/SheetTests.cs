/*
 * Checks the spreadsheet row parsers against CSV imports of a single worksheet. Load writes the
 * text as T.csv in a temporary folder, imports that folder through the spreadsheet service, and
 * returns the sheet that Capture kept. Each test then reads cells by column name and asserts the
 * parsed numbers, times, ranges, categories or defaults.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.Model;
using Game.Model.Bindings;
using Google.GData.Spreadsheets;
using IntXLib;
using UnityEngine;
using Xunit;
using ZenroVex.Gdd;

namespace Game.Tests
{
    /// <summary>Sheets read from a folder of CSV files, and the game's cell parsers on their rows.</summary>
    public class SheetTests
    {
        /// <summary>
        /// Its Parse override only keeps the dictionary of sheets, so Load gets the parsed rows
        /// with no game data built from them.
        /// </summary>
        private class Capture : Worksheet
        {
            public Dictionary<string, Sheet> sheets;

            protected override void Parse(Dictionary<string, Sheet> sheets)
            {
                this.sheets = sheets;
            }
        }

        // Imports a spreadsheet of one worksheet "T" with the given CSV text.
        private static Sheet Load(string csv)
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-sheet");
            // The folder is emptied first so that a CSV left by an earlier call is not imported
            // next to T.csv.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "T.csv"), csv);
            Capture capture = ScriptableObject.CreateInstance<Capture>();
            capture.Parse(new SpreadsheetsService("Tests").Query(new WorksheetQuery(folder, "private", "full")));
            return capture.sheets["T"];
        }

        [Fact]
        public void CellsParseSuffixesTimesPercentsAndRanges()
        {
            TestGame.Reset();
            // Expected: K is a thousand, and kk and M are a million. The quoted "1,500 K" keeps
            // its comma inside one cell and reads 1500 × 1000. In times, h is 3600 s and m is
            // minutes. A dash splits a range, a single value gives min = max, and an empty cell
            // gives 0 to 0. Unreadable text such as abc or soon gives zero.
            Row row = Load("k,m,kk,coins,spaced,h,min,s,pct,range,single,bad,soon,empty,last\n"
                + "15K,2M,12kk,5 coins,\"1,500 K\",2h,30m,5s,10%,5-25,5k,abc,soon,,x\n").Single();

            Assert.Equal((IntX)15000, row.ParseCoins("k"));
            Assert.Equal((IntX)2000000, row.ParseIntX("m"));
            Assert.Equal((IntX)12000000, row.ParseIntX("kk"));
            Assert.Equal((IntX)5, row.ParseCoins("coins"));
            Assert.Equal((IntX)1500000, row.ParseIntX("spaced"));
            Assert.Equal(7200f, row.ParseTime("h"));
            Assert.Equal(1800f, row.ParseTime("min"));
            Assert.Equal(5f, row.ParseTime("s"));
            Assert.Equal(0.1f, row.ParsePercents("pct"));
            IntXRange range = row.ParseCoinRange("range"), single = row.ParseCoinRange("single"), none = row.ParseCoinRange("empty");
            Assert.Equal(new IntX[] { 5, 25, 5000, 5000, 0, 0 }, new[] { range.min, range.max, single.min, single.max, none.min, none.max });
            Assert.Equal((IntX)0, row.ParseIntX("bad"));
            Assert.Equal(0f, row.ParseTime("soon"));
        }

        [Fact]
        public void DecimalsReadTheSameWhenTheDeviceWritesADecimalComma()
        {
            TestGame.Reset();
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // This culture writes a comma as the decimal separator. The asserts show that 1.5
                // is still read with a point: 12.5% gives 0.125 and 1.5m gives 90 s.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Row row = Load("name,value,pct,time\nX,1.5,12.5%,1.5m\n").Single();

                Assert.Equal(0.125f, row.ParsePercents("pct"));
                Assert.Equal(90f, row.ParseTime("time"));
                Assert.Equal(1.5f, new Constant(row).floatValue);
                Assert.Equal(1.5f, TestGame.LoadData().rebrandRevenueMultiplier);
            }
            finally
            {
                // The culture is process-wide and the tests share one process, so it is restored
                // even when an assert fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CategoriesGroupTheRowsUnderEachValue()
        {
            TestGame.Reset();
            // Eight lines follow the header, and the count of 7 shows the blank line is not a row.
            // The orphan row before the first name joins no category, and B also takes 5 across
            // the blank line. Of the two value columns, A reads 1, which is from the first one.
            Sheet sheet = Load("Item Name,value,Value\n,orphan,\nA,1,x\n,2\n,3\nB,4\n\n,5\nC,6\n");

            Assert.Equal(7, sheet.Count());
            Category[] categories = sheet.GetCategories("item name").ToArray();
            Assert.Equal(new[] { "A", "B", "C" }, categories.Select(c => c.ParseString("itemName")));
            Assert.Equal(new[] { "1", "2", "3" }, categories[0].Select(r => r.ParseString("value")));
            Assert.Equal(new[] { "4", "5" }, categories[1].Select(r => r.ParseString("value")));
            Assert.Equal(new[] { "6" }, categories[2].Select(r => r.ParseString("value")));
            // A column the sheet lacks reads as null.
            Assert.Null(categories[0].ParseString("missing"));
        }

        [Fact]
        public void RowsParseSequencesAndNumbersWithDefaults()
        {
            TestGame.Reset();
            Row row = Load("list,parts,n,f,text,empty,last\na b c,a b;c,12,2.5,abc,,x\n").Single();

            // With no separator characters the cell stays one item, so a space does not split it.
            // Bad or empty numbers fall back to the default.
            Assert.Equal(new[] { "a b c" }, row.ParseSequence("list", s => s, new char[0]));
            Assert.Equal(new[] { "a b", "c" }, row.ParseSequence("parts", s => s, new[] { ';' }));
            Assert.Empty(row.ParseSequence("empty", s => s, new[] { ';' }));
            Assert.Equal(12, row.ParseInt("n", 7));
            Assert.Equal(7, row.ParseInt("text", 7));
            Assert.Equal(2.5f, row.ParseFloat("f", 1f));
            Assert.Equal(1f, row.ParseFloat("text", 1f));
            Assert.Equal(1f, row.ParseFloat("empty", 1f));
        }
    }
}
