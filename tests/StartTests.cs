/*
 * Starts the game from an empty save and checks the main screen after 0.2 s: one product row per
 * store, each product of the active store shown with its name, the second store's first slot
 * hidden, and coins shown as a full number.
 */
using Game.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartFillsTheMainScreenForTheActiveStore()
        {
            TestGame.Reset();
            MainController main = TestGame.Start();
            TestGame.Frames(0.2f);

            Data gdd = main.gdd;
            var rows = TestGame.Navigation.mainScreen.products;
            Assert.Equal(gdd.stores.Count, rows.Length);
            for (int p = 0; p < gdd.ActiveStore.products.Count; p++)
            {
                Assert.True(rows[0][p].gameObject.activeSelf);
                Assert.Equal(gdd.ActiveStore.products[p].name, rows[0][p].transform.Find("title").GetComponent<Text>().text);
            }
            Assert.False(rows[1][0].gameObject.activeSelf);
            Assert.Equal(TextConverter.GetFullNumber(gdd.Coins), TestGame.Navigation.mainScreen.transform.Find("coins").GetComponent<Text>().text);
        }
    }
}
