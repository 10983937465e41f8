/*
 * Exercises view components frame by frame through EngineLoop.RunFrame: screen show effects, the
 * spinner, particles, the money-click effect, orientation switchers, text formatting and OneSignal
 * setup at start. Private fields are set by reflection through Set, and the static screen size
 * through Turn. Tests that change process-wide state, such as the play flag or the culture-free
 * screen size, put it back in a finally block.
 */
using System;
using System.Reflection;
using IntXLib;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenroVex;

namespace Game.Tests
{
    public class ViewTests
    {
        [Fact]
        public void ShowScalesInByEffect()
        {
            TestGame.Reset();
            TestGame.Start();
            Screen screen = TestGame.Navigation.upgradeScreen;
            Set(screen, "animatedHiding", true);
            // Every effect except None starts at scale 0; None is at 1 at once. Linear reaches 0.5
            // after 0.25 s, so it runs 0.5 s in all. Bubble passes 1 before settling at one.
            foreach (ScreenEffect effect in new[] { ScreenEffect.None, ScreenEffect.Linear, ScreenEffect.Bubble })
            {
                Set(screen, "showEffect", effect);
                screen.Show();
                Assert.True(screen.gameObject.activeSelf);
                Assert.Equal(effect == ScreenEffect.None ? 1f : 0f, screen.transform.localScale.x);
                EngineLoop.RunFrame(0.25f);
                if (effect == ScreenEffect.Linear) Assert.Equal(0.5f, screen.transform.localScale.x);
                if (effect == ScreenEffect.Bubble) Assert.True(screen.transform.localScale.x > 1f);
                EngineLoop.RunFrame(0.25f);
                Assert.Equal(Vector3.one, screen.transform.localScale);
                screen.Hide();
                // Even with animatedHiding set, the screen is inactive straight after Hide.
                Assert.False(screen.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ShowSlidesTabUpAndRightTabInFromTheRight()
        {
            TestGame.Reset();
            TestGame.Start();
            Screen screen = TestGame.Navigation.upgradeScreen;
            RectTransform rect = (RectTransform)screen.transform;
            Set(screen, "showEffect", ScreenEffect.Tab);
            screen.Show();
            // Tab starts one screen height below its place and rises linearly: half way after 0.25
            // s, and in place after 0.5 s.
            Assert.Equal(new Vector2(0, -UnityEngine.Screen.height), rect.anchoredPosition);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(new Vector2(0, -UnityEngine.Screen.height / 2f), rect.anchoredPosition);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(Vector2.zero, rect.anchoredPosition);

            Set(screen, "showEffect", ScreenEffect.RightTab);
            screen.Show();
            // RightTab starts one screen width to the right and moves without scaling.
            Assert.Equal(new Vector2(UnityEngine.Screen.width, 0), rect.anchoredPosition);
            Assert.Equal(Vector3.one, screen.transform.localScale);
            EngineLoop.RunFrame(0.5f);
            Assert.Equal(Vector2.zero, rect.anchoredPosition);
        }

        [Fact]
        public void EveryScreenFillsItsViewsWithoutError()
        {
            TestGame.Reset();
            // Stamped one day back so the daily reward screen is due when the game starts, as
            // asserted at the end.
            PlayerPrefs.SetInt("LastDailyReward", Timestamp.ToDayStamp(DateTime.Now) - 1);
            MainController main = TestGame.Start();
            NavigationController navigation = TestGame.Navigation;
            System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
            // Collects every error or exception logged while each screen or action below runs,
            // each followed by 0.3 s of frames.
            Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(message); };
            Game.Model.Product product = main.gdd.ActiveStore.products[0];
            foreach (Action open in new Action[] {
                () => navigation.Show(navigation.menuScreen), () => navigation.Show(navigation.storeScreen),
                () => navigation.Show(navigation.expansionScreen), () => navigation.Show(navigation.geniusScreen),
                () => navigation.Show(navigation.upgradeScreen), () => navigation.Show(navigation.boostScreen),
                () => navigation.Show(navigation.rebrandScreen), () => navigation.Show(navigation.researchScreen),
                () => navigation.Show(navigation.achievementScreen), () => main.ChooseDesign(product),
                () => main.HireGenius(product), () => main.ShowUpgradeInfo(product),
                () => main.ChooseResearch(main.gdd.researches[0]), () => main.UnlockStoreFaster(main.gdd.stores[1]),
                () => main.Rebrand(main.gdd.ActiveStore), () => main.PurchaseBoostPack(main.gdd.boostPacks[1]) })
            {
                open();
                TestGame.Frames(0.3f);
            }
            Assert.True(navigation.dailyRewardScreen.gameObject.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void SpinnerTurnsOneSectionPerTick()
        {
            TestGame.Reset();
            Transform spinner = new GameObject("spinner").AddComponent<Spinner>().transform;
            // 12 sections at -180 degrees/s: -30 degrees every 1/6 s.
            TestGame.Frames(0.15f, 0.05f);
            // Three frames of 0.05 s make 0.15 s, short of 1/6 s, so there is no turn yet. The
            // fourth frame crosses it, and -30 degrees reads as 330.
            Assert.Equal(0f, spinner.localEulerAngles.z);
            EngineLoop.RunFrame(0.05f);
            Assert.Equal(330f, spinner.localEulerAngles.z);
            TestGame.Frames(0.15f, 0.05f);
            // The test expects the time since the last tick to restart at zero. Carrying the extra
            // 1/30 s would reach 0.183 s here and turn a second section early.
            Assert.Equal(330f, spinner.localEulerAngles.z);
            EngineLoop.RunFrame(0.05f);
            Assert.Equal(300f, spinner.localEulerAngles.z);
        }

        [Fact]
        public void ParticleSystemEmitsEveryPeriodParticlesThatExpire()
        {
            TestGame.Reset();
            Transform parent = new GameObject("parent").transform;
            GameObject emitter = new GameObject("emitter");
            emitter.SetActive(false);
            // Configured while inactive so the fields below are in place before the component
            // first runs.
            emitter.transform.SetParent(parent);
            emitter.transform.localPosition = new Vector3(3, 4, 0);
            Game.UI.ParticleSystem particles = emitter.AddComponent<Game.UI.ParticleSystem>();
            Sprite sprite = new Sprite();
            Set(particles, "sprites", new[] { sprite });
            Set(particles, "spawnPeriod", 1f);
            Set(particles, "lifeTime", 0.5f);
            emitter.SetActive(true);

            // Child 0 is the emitter. The first particle is spawned on activation as its sibling,
            // at the emitter's position.
            Transform particle = parent.GetChild(1);
            Assert.Same(sprite, particle.GetComponent<Image>().sprite);
            Assert.Equal(new Vector3(3, 4, 0), particle.position);
            EngineLoop.RunFrame(0.5f);
            // A destroyed object compares equal to null, so the particle is gone after its 0.5 s
            // life. The next 0.5 s completes the 1 s period and spawns another.
            Assert.True(particle == null);
            EngineLoop.RunFrame(0.5f);
            Assert.Equal(2, parent.childCount);
            particles.emit = false;
            // With emission off, 2 s lets the last particle expire and leaves only the emitter.
            TestGame.Frames(2f, 0.5f);
            Assert.Equal(1, parent.childCount);
        }

        [Fact]
        public void SwitchersApplyTheValuesRecordedForTheOrientation()
        {
            TestGame.Reset();
            int width = UnityEngine.Screen.width, height = UnityEngine.Screen.height;
            try
            {
                // While not playing, the switchers take the current values for the current
                // orientation: portrait gets tall with padding 10, and landscape gets wide with
                // padding 20.
                Application.isPlaying = false;
                Turn(1080, 1920);
                Text text = new GameObject("label").AddComponent<Text>();
                text.text = "tall";
                text.gameObject.AddComponent<TextSwitcher>();
                GridLayoutGroup grid = new GameObject("grid").AddComponent<GridLayoutGroup>();
                HorizontalLayoutGroup row = new GameObject("row").AddComponent<HorizontalLayoutGroup>();
                grid.padding.left = row.padding.left = 10;
                grid.gameObject.AddComponent<GridLayoutGroupSwitcher>();
                row.gameObject.AddComponent<HorizontalLayoutGroupSwitcher>();
                Turn(1920, 1080);
                text.text = "wide";
                grid.padding.left = row.padding.left = 20;
                EngineLoop.RunFrame(0.1f);

                // In play, each turn applies the recorded values. Edits made in play (typed, 30)
                // are not recorded, so turning away and back restores wide and 20.
                Application.isPlaying = true;
                Turn(1080, 1920);
                EngineLoop.RunFrame(0.1f);
                Assert.Equal("tall", text.text);
                Assert.Equal(new[] { 10, 10 }, new[] { grid.padding.left, row.padding.left });
                Turn(1920, 1080);
                EngineLoop.RunFrame(0.1f);
                Assert.Equal("wide", text.text);
                text.text = "typed";
                grid.padding.left = row.padding.left = 30;
                EngineLoop.RunFrame(0.1f);
                Turn(1080, 1920);
                EngineLoop.RunFrame(0.1f);
                Turn(1920, 1080);
                EngineLoop.RunFrame(0.1f);
                Assert.Equal("wide", text.text);
                Assert.Equal(new[] { 20, 20 }, new[] { grid.padding.left, row.padding.left });
            }
            finally
            {
                Application.isPlaying = true;
                Turn(width, height);
            }
        }

        [Fact]
        public void TextConverterFormatsNumbersTimesAndColours()
        {
            TestGame.Reset();
            // Three significant digits with a suffix: 1234 gives 1.23K and 123456 gives 123K, and
            // the sign is kept.
            Assert.Equal("999", TextConverter.GetShortNumber(999));
            Assert.Equal("1.23K", TextConverter.GetShortNumber(1234));
            Assert.Equal("123K", TextConverter.GetShortNumber(123456));
            Assert.Equal("-12.3M", TextConverter.GetShortNumber(-12345678));
            // 10^66 reads as 1000V, so V stands for 10^63, and the figure before the last suffix
            // can go past three digits.
            Assert.Equal("1000V", TextConverter.GetShortNumber(IntX.Parse("1" + new string('0', 66))));
            Assert.Equal("1,234,567", TextConverter.GetFullNumber(1234567));
            Assert.Equal("-100", TextConverter.GetFullNumber(-100));

            // 2 days 3 hours 59 seconds shows only days and hours. Fractions are cut, not rounded:
            // 12.9 s gives 12s.
            Assert.Equal("2d 3h", TextConverter.GetShortTime(2 * 86400 + 3 * 3600 + 59));
            Assert.Equal("12s", TextConverter.GetShortTime(12.9f));
            // One of a unit takes the singular name, and zero gives 0 seconds.
            Assert.Equal("1 hour 1 minute 2 seconds", TextConverter.GetFullTime(3662));
            Assert.Equal("0 seconds", TextConverter.GetFullTime(0));

            // An eight-digit colour round-trips unchanged; a six-digit one gains alpha FF.
            Assert.Equal("#12AB34CD", TextConverter.GetColorCode(TextConverter.GetColor("#12AB34CD")));
            Assert.Equal("#FF8000FF", TextConverter.GetColorCode(TextConverter.GetColor("#FF8000")));
        }

        [Fact]
        public void NotificationControllerRegistersWithOneSignalAtStart()
        {
            TestGame.Reset();
            OneSignal.StartInit(null).EndInit();
            // Set to a different option first, so the last assert shows that start switched it to
            // Notification.
            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.InAppAlert;
            TestGame.Start();
            Assert.Equal("YOUR_ONESIGNAL_APP_ID", OneSignal.AppId);
            Assert.NotNull(OneSignal.NotificationOpenedHandler);
            Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
        }

        [Fact]
        public void MoneyEffectRemovesItselfAfterItsCountdown()
        {
            TestGame.Reset();
            TestGame.Start();
            Transform effects = EffectsController.Instance.transform;
            int children = effects.childCount;
            // The new effect is appended after the existing children. It is still active at 0.9 s
            // and destroyed by 1.0 s, which returns the child count to its earlier value.
            EffectsController.Instance.ShowMoneyClickEffect(new Vector3(5, 6, 0));
            Transform effect = effects.GetChild(children);
            Assert.Equal(new Vector3(5, 6, 0), effect.position);
            EngineLoop.RunFrame(0.9f);
            Assert.True(effect.gameObject.activeInHierarchy);
            EngineLoop.RunFrame(0.1f);
            Assert.True(effect == null);
            Assert.Equal(children, effects.childCount);
        }

        private static void Turn(int width, int height)
        {
            UnityEngine.Screen.width = width;
            UnityEngine.Screen.height = height;
        }

        private static void Set(object target, string name, object value)
        {
            Type type = target.GetType();
            FieldInfo field = null;
            // Walks up the base classes because GetField with NonPublic does not return private
            // fields declared in a base class. If no class has the field, type becomes null and
            // the next GetField call throws.
            for (; field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            field.SetValue(target, value);
        }
    }
}
