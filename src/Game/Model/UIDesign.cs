/*
 * Turns a design sheet into a set of named UI colors. The constructor first copies every row of
 * the sheet into the public constants list as a Constant. It then fills each Color field by
 * searching that list for one fixed row name and passing that row's stringValue to
 * TextConverter.GetColor. The lookups depend on the list already being filled, so the copy loop
 * has to run first. Keys are compared with string ==, which is case-sensitive and ordinal, so a
 * key spelled differently in the sheet does not match.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using System.Xml.Serialization;

using ZenroVex.Gdd;

namespace Game.Model
{
	/// <summary>
	/// Marked Serializable so Unity can serialize the public Color fields and the constants list as
	/// part of the object that holds this design.
	/// </summary>
	[Serializable]
    public class UIDesign
    {
        /// <summary>
        /// Background colors for screens and popups. Each is set once in the constructor from the
        /// sheet row named in its own assignment, and that row name does not always equal the field
        /// name.
        /// </summary>
        public Color achievementBG;
        public Color reBrandBG;
        public Color researchBG;
        public Color shopBG;
        public Color chooseDesignBG;
        public Color unlockFasterBG;
        public Color researchInfoBG;
        public Color geniusInfoBG;
        public Color upgradeInfoBG;
        public Color confirmationBG;
        public Color followUsBG;
        public Color dailyRewardBG;
        public Color welcomeBackBG;
        public Color notEnoughCreditsBG;
        public Color boostBG;
        public Color menuBG;
        /// <summary>
        /// Title-bar backgrounds, keyed by the screen key with Title inserted, for example ShopBG
        /// and ShopTitleBG.
        /// </summary>
        public Color storeScreenTitleBG;
        public Color achievementTitleBG;
        public Color reBrandTitleBG;
        public Color researchTitleBG;
        public Color shopTitleBG;
        public Color chooseDesignTitleBG;
        public Color researchInfoTitleBG;
        public Color geniusInfoTitleBG;
        public Color upgradeInfoTitleBG;
        public Color followUsTitleBG;
        public Color dailyRewardTitleBG;
        public Color welcomeBackTitleBG;
        public Color boostTitleBG;
        public Color localNotificationBG;
        public Color shopTabsBG;
        public Color mainScreenHeaderBG;
        /// <summary>
        /// Button tints whose keys are singular, for example closeButtons reads the row
        /// CloseButton.
        /// </summary>
        public Color closeButtons;
        public Color menuSettingsButtons;
        public Color mainScreenButtons;
        /// <summary>
        /// Product states: the product...Color fields read rows ending in Button, for example
        /// productActiveColor reads ProductActiveButton, while productProgressFill reads
        /// ProductProgressFill.
        /// </summary>
        public Color productActiveColor;
        public Color productInactiveColor;
        public Color productProgressColor;
        public Color productProgressFill;
        public Color productDefaultColor;
        
        /// <summary>
        /// Rows of the sheet in sheet order. The list stays public after construction, and the
        /// color lookups read stringValue from it by name.
        /// </summary>
        public List<Constant> constants = new List<Constant>();
		
		/// <summary>
		/// Needs a sheet with a row for every key used below. List.Find returns the first Constant
		/// whose name matches, so with duplicate names the earliest row wins. With no match Find
		/// returns the default of Constant, and if Constant is a reference type the .stringValue
		/// access then throws NullReferenceException.
		/// </summary>
		public UIDesign(Sheet sheet)
		{
			// After this and the loop, the list holds exactly one Constant per row of this sheet.
			constants.Clear();
			
			foreach (Row row in sheet)
			{
                constants.Add(new Constant(row));
            }

            // Each lookup scans the whole list, so building costs one linear search per field. The
            // key here is AchievementsBG, with an s that the field name lacks.
            this.achievementBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "AchievementsBG"; }).stringValue);
            this.reBrandBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ReBrandBG"; }).stringValue);
            this.researchBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ResearchBG"; }).stringValue);
            this.shopBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ShopBG"; }).stringValue);
            this.chooseDesignBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ChooseDesignBG"; }).stringValue);
            this.unlockFasterBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "UnlockFasterBG"; }).stringValue);
            this.researchInfoBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ResearchInfoBG"; }).stringValue);
            this.geniusInfoBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "GeniusInfoBG"; }).stringValue);
            this.upgradeInfoBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "UpgradeInfoBG"; }).stringValue);
            this.confirmationBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ConfirmationBG"; }).stringValue);
            this.followUsBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "FollowUsBG"; }).stringValue);
            this.dailyRewardBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "DailyRewardBG"; }).stringValue);
            this.welcomeBackBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "WelcomeBackBG"; }).stringValue);
            this.notEnoughCreditsBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "NotEnoughCreditsBG"; }).stringValue);
            this.boostBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "BoostBG"; }).stringValue);
            this.menuBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "MenuBG"; }).stringValue);
            this.storeScreenTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "StoreScreenTitleBG"; }).stringValue);
            // Same plural key form: AchievementsTitleBG.
            this.achievementTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "AchievementsTitleBG"; }).stringValue);
            this.reBrandTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ReBrandTitleBG"; }).stringValue);
            this.researchTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ResearchTitleBG"; }).stringValue);
            this.shopTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ShopTitleBG"; }).stringValue);
            this.chooseDesignTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ChooseDesignTitleBG"; }).stringValue);
            this.researchInfoTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ResearchInfoTitleBG"; }).stringValue);
            this.geniusInfoTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "GeniusInfoTitleBG"; }).stringValue);
            this.upgradeInfoTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "UpgradeInfoTitleBG"; }).stringValue);
            this.followUsTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "FollowUsTitleBG"; }).stringValue);
            this.dailyRewardTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "DailyRewardTitleBG"; }).stringValue);
            this.welcomeBackTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "WelcomeBackTitleBG"; }).stringValue);
            this.boostTitleBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "BoostTitleBG"; }).stringValue);
            this.localNotificationBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "LocalNotificationBG"; }).stringValue);
            this.shopTabsBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ShopTabsBG"; }).stringValue);
            // This key has no BG suffix: MainScreenHeader.
            this.mainScreenHeaderBG = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "MainScreenHeader"; }).stringValue);
            this.closeButtons = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "CloseButton"; }).stringValue);
            this.menuSettingsButtons = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "MenuSettingsButton"; }).stringValue);
            this.mainScreenButtons = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "MainScreenButton"; }).stringValue);
            this.productActiveColor = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ProductActiveButton"; }).stringValue);
            this.productInactiveColor = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ProductInactiveButton"; }).stringValue);
            this.productProgressColor = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ProductProgressButton"; }).stringValue);
            this.productProgressFill = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ProductProgressFill"; }).stringValue);
            this.productDefaultColor = TextConverter.GetColor(this.constants.Find((c) => { return c.name == "ProductDefaultButton"; }).stringValue);
        }
    }
}
