using System;
using System.Reflection;
using Game.Model;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The engine behaviour the game rests on, shown through the game's own classes.</summary>
    public class EngineTests
    {
        [Fact]
        public void LifecycleWakesOnActivationStartsOnceOnTheFirstFrameAndUpdatesEveryFrame()
        {
            TestGame.Reset();
            OneSignal.StartInit("before").EndInit();
            GameObject go = new GameObject("root");
            go.SetActive(false);
            // Awake waits for the activation, so it reads 4 sections: -90 degrees every 0.5 s.
            Set(go.AddComponent<Spinner>(), "sectionCount", 4);
            Set(go.AddComponent<NotificationController>(), "appId", "app");
            // Activation runs Awake only; Start waits for the first frame, so OneSignal still
            // holds the id set above.
            go.SetActive(true);
            Assert.Equal("before", OneSignal.AppId);

            EngineLoop.RunFrame(0.25f);
            Assert.Equal("app", OneSignal.AppId);
            // 0.25 s is under the 0.5 s step, so no turn yet.
            Assert.Equal(0f, go.transform.localEulerAngles.z);
            OneSignal.StartInit("after").EndInit();
            EngineLoop.RunFrame(0.25f);
            // Start ran once, on the first frame, so the init made after it stays.
            Assert.Equal("after", OneSignal.AppId);
            // Two frames make 0.5 s: one step of -90 degrees, which the euler angles read back as
            // 270.
            Assert.Equal(270f, go.transform.localEulerAngles.z);
        }

        [Fact]
        public void CoroutineWaitsTheTransitionBeforeTheRightTabScreenDeactivates()
        {
            TestGame.Reset();
            TestGame.Start();
            MenuScreen menu = TestGame.Navigation.menuScreen;
            Set(menu, "showEffect", ScreenEffect.RightTab);
            Set(menu, "animatedHiding", true);
            TestGame.Navigation.Show(menu);
            EngineLoop.RunFrame(0.5f);
            // The 0.5 s show transition has ended with the screen at x 0.
            Assert.Equal(0f, ((RectTransform)menu.transform).anchoredPosition.x);

            TestGame.Navigation.Back();
            EngineLoop.RunFrame(0.25f);
            // Halfway through the hide the screen is still active, half a screen width to the
            // right.
            Assert.True(menu.gameObject.activeSelf);
            Assert.Equal(UnityEngine.Screen.width / 2f, ((RectTransform)menu.transform).anchoredPosition.x);
            EngineLoop.RunFrame(0.25f);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal(UnityEngine.Screen.width, ((RectTransform)menu.transform).anchoredPosition.x);
        }

        [Fact]
        public void OrientationPlacesTheMenuItemsAndWaitsForTheRebrandViews()
        {
            TestGame.Reset();
            TestGame.Start();
            MenuScreen menu = TestGame.Navigation.menuScreen;
            TestGame.Navigation.Show(menu);
            EngineLoop.RunFrame(0.02f);
            // The default 1080 x 1920 size is portrait, so the items sit in the portrait
            // placeholders.
            Assert.Same(Get<Transform[]>(menu, "portraitPlaceholders")[0], Get<Transform[]>(menu, "menuItems")[0].parent);

            int errors = 0;
            // Only logged exceptions are counted; the new RebrandScreen must raise none in
            // landscape.
            Application.LogCallback count = (message, trace, type) => { if (type == LogType.Exception) errors++; };
            Application.logMessageReceived += count;
            try
            {
                UnityEngine.Screen.width = 1920;
                UnityEngine.Screen.height = 1080;
                new GameObject("rebrand").AddComponent<RebrandScreen>();
                EngineLoop.RunFrame(0.02f);
                Assert.Equal(0, errors);
            }
            finally
            {
                Application.logMessageReceived -= count;
                UnityEngine.Screen.width = 1080;
                UnityEngine.Screen.height = 1920;
            }
        }

        [Fact]
        public void InstantiateCopiesTheProductTemplateWithReferencesIntoTheCopy()
        {
            TestGame.Reset();
            TestGame.Start();
            MainScreen screen = TestGame.Navigation.mainScreen;
            ProductView prefab = Get<ProductView>(screen, "productPrefab");
            ProductView first = screen.products[0][0], second = screen.products[0][1];

            Assert.Same(first.transform.Find("title").GetComponent<Text>(), Get<Text>(first, "title"));
            Assert.NotEqual(Get<Text>(first, "title").text, Get<Text>(second, "title").text);
            Assert.Equal(string.Empty, Get<Text>(prefab, "title").text);
            // The template is inactive, so its own Update never runs; see the last assert.
            Assert.False(prefab.gameObject.activeInHierarchy);
            EngineLoop.RunFrame(0.1f);
            // The copies run: their Update keeps the tap button 20 units off the right edge.
            Assert.Equal(new Vector2(-20, 0), ((RectTransform)Get<Button>(first, "tapButton").transform).offsetMax);
            Assert.NotEqual(new Vector2(-20, 0), ((RectTransform)Get<Button>(prefab, "tapButton").transform).offsetMax);
        }

        [Fact]
        public void DestroyTakesEffectAtTheEndOfTheFrame()
        {
            TestGame.Reset();
            MainController main = TestGame.Start();
            ChooseDesignPopup popup = TestGame.Navigation.chooseDesignPopup;
            Transform container = Get<ScrollableCarousel>(popup, "designContainer").transform;
            Product a = main.gdd.ActiveStore.products[0], b = main.gdd.ActiveStore.products[1];
            popup.SetData(a, null);
            EngineLoop.RunFrame(0.1f);
            Transform old = container.GetChild(0);

            popup.SetData(b, null);
            // Destroy waits for the end of the frame, so the old and new designs are both still
            // children.
            Assert.Equal(a.designs.Count + b.designs.Count, container.childCount);
            // Unity's equality reports a destroyed object as null; before the frame ends it is
            // not.
            Assert.False(old == null);
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(b.designs.Count, container.childCount);
            Assert.True(old == null);
        }

        private static FieldInfo Field(Type type, string name)
        {
            FieldInfo field = null;
            // GetField does not return private fields of base classes, so the walk climbs the
            // chain; a name found nowhere ends in a NullReferenceException once the type runs out.
            for (; field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return field;
        }

        private static void Set(object target, string name, object value) => Field(target.GetType(), name).SetValue(target, value);

        private static T Get<T>(object target, string name) => (T)Field(target.GetType(), name).GetValue(target);
    }
}
