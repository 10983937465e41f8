/*
 * Holds every screen and popup, plus a stack of those shown, with the top last. Show moves a
 * screen to the top and hands it a callback that removes it from the stack; Back hides the top
 * screen, and ShowMainScreen hides them all. Awake deactivates each listed screen, so only the
 * main screen and the notification popup start active.
 */
using System.Collections.Generic;
using Game.Model;
using Game.UI;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the screens and popups of the scene. The main screen stays underneath; every other
    /// screen is shown on a stack and hidden again by Back, or by itself.
    /// </summary>
    public class NavigationController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; MainController and Purchaser reach the screens through it.
        /// </summary>
        public static NavigationController Instance { get; private set; }

        public MainScreen mainScreen;
        public MenuScreen menuScreen;
        public NotificationPopup notificationPopup;
        public ConfirmationPopup confirmationPopup;
        public NotEnoughPopup notEnoughPopup;
        public ChooseDesignPopup chooseDesignPopup;
        public DesignCustomizationPopup designCustomizationPopup;
        public WelcomeBackPopup welcomeBackPopup;
        public DailyRewardScreen dailyRewardScreen;
        public StoreScreen storeScreen;
        public ExpansionScreen expansionScreen;
        public ExpansionUnlockScreen expansionUnlockScreen;
        public GeniusScreen geniusScreen;
        public GeniusInfoPopup geniusInfoPopup;
        public UpgradeScreen upgradeScreen;
        public UpgradeInfoPopup upgradeInfoPopup;
        public BoostScreen boostScreen;
        public RebrandScreen rebrandScreen;
        public ResearchScreen researchScreen;
        public ResearchInfoPopup researchInfoPopup;
        public AchievementScreen achievementScreen;

        /// <summary>
        /// Screens in the order they were shown, with the top last.
        /// </summary>
        private readonly List<Screen> shown = new List<Screen>();

        public Vector2 ScreenSize => new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);

        /// <summary>
        /// Product colours come from the UI design in the game data, so they need MainController's
        /// Instance to be set.
        /// </summary>
        private UIDesign Design => MainController.Instance.gdd.uiDesign;
        public Color productActiveColor => Design.productActiveColor;
        public Color productDefaultColor => Design.productDefaultColor;
        public Color productInactiveColor => Design.productInactiveColor;
        public Color productProgressColor => Design.productProgressColor;
        public Color productProgressFill => Design.productProgressFill;
        public Color shopTabsColor => Design.shopTabsBG;

        // --------------------
        // API
        // --------------------
        public void Show(Screen screen)
        {
            // Showing an open screen again brings it to the top.
            shown.Remove(screen);
            // Added at the end, so the most recent Show is what Back hides.
            shown.Add(screen);
            // The hide callback drops the screen from the stack, so a screen that closes itself
            // leaves no stale entry.
            screen.Show(() => shown.Remove(screen));
        }

        public void Back()
        {
            // Hides only the top screen; with nothing shown it does nothing.
            if (shown.Count > 0) shown[shown.Count - 1].Hide();
        }

        public void ShowMainScreen()
        {
            // Walks from the top down because each Hide may remove its entry through the Show
            // callback; going downward keeps the remaining indexes valid.
            for (int i = shown.Count - 1; i >= 0; i--) shown[i].Hide();
        }

        // --------------------
        // CONSTRUCT
        // --------------------
        private void Awake()
        {
            Instance = this;
            // The notification popup stays active: it slides itself in and out.
            foreach (Screen screen in new Screen[] { menuScreen, confirmationPopup, notEnoughPopup, chooseDesignPopup,
                designCustomizationPopup, welcomeBackPopup, dailyRewardScreen, storeScreen, expansionScreen,
                expansionUnlockScreen, geniusScreen, geniusInfoPopup, upgradeScreen, upgradeInfoPopup, boostScreen,
                rebrandScreen, researchScreen, researchInfoPopup, achievementScreen })
            {
                // Each listed screen starts inactive until Show is called.
                screen.gameObject.SetActive(false);
            }
        }
    }
}
