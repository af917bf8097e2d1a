/*
 * Keeps the game's saved state in static fields, loads it from ObscuredPrefs in readSettings and
 * writes it back through saveSettings and its helper save methods. Stage progress is a 17-entry
 * StageProgress array found by stage name, and each entry is stored as JSON under
 * "StageProgress_<name>". Free-play unlocks live in one FreePlayProgress object stored under
 * "FreePlayProgress". Name-keyed helpers map stage and wheel names to game modes, preceding
 * stages, prices, lock state, stars and high scores. readSettings has to run before any stage or
 * free-play helper, because it builds the array and the progress object that those helpers
 * dereference.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every member shown is static, so the values are shared by the whole app and do not belong to any
/// one component instance.
/// </summary>
public class Settings : MonoBehaviour 
{
	//num of gems
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gemsValue;
	/// <summary>
	/// This count is saved by saveUserResults. On first run, readSettings takes its starting value
	/// from translatePLToInt(gmc.SBC).
	/// </summary>
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bonusContinueCount;

	//highest score global
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt highScoreValue;

	//highest level number
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt highLevelValue;

	//number of games played
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gamesPlayedValue;

	//leader board filters - date
	internal static LeaderBoardFiltersDate LBFiltersDate;

	//leader board filters - os
	internal static LeaderBoardFiltersOS LBFiltersOS;

	//login and password of user
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredString userAccountLogin;
	/// <summary>
	/// When no value has been saved, readSettings falls back to "?" for the login and to an empty
	/// string for this value. saveSettings writes both back on every call.
	/// </summary>
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredString userAccountPassword;

	//current time played
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat timePlayed;

	//version check state
	internal static bool wasVersionChecked = false;
	/// <summary>
	/// The four version-check fields are neither read nor written by readSettings or saveSettings,
	/// so the code here keeps them only in memory.
	/// </summary>
	internal static string newestVersionAvailable = "";
	/// <summary>
	/// This starts as false and nothing in this class sets it, so it stays false until outside code
	/// assigns it.
	/// </summary>
	internal static bool isUpdateAvailable = false;
	/// <summary>
	/// Like the other version-check fields, this is not persisted by this class.
	/// </summary>
	internal static bool userHasUpdatedTheApp = false;

	//counting game runs
	internal static int gameRunCounter;

	//relates to ratings
	internal static bool userHasRatedTheApp;

	//are all stages unlocked?
	static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool areAllStagesUnlocked;
	/// <summary>
	/// Setting this to true also unlocks every StageProgress entry and turns on AreAdsRemoved,
	/// which in turn hides the remove-ads button. Setting it to false only clears the flag: no
	/// stage is locked again and ads stay removed. This class does not persist the flag.
	/// </summary>
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool AreAllStagesUnlocked
	{
		// The getter returns the stored flag only. The side effects in the setter run only when a
		// value is assigned.
		get{return areAllStagesUnlocked;}
		set
		{
			areAllStagesUnlocked = value;
			if (value)
			{
				// unlockAllStages walks stageProgressArray and looks up a GameControllerScript in
				// the scene. Both must exist when true is assigned, so readStageProgress must
				// already have run.
				Settings.unlockAllStages();
				// Assigning through the property rather than the field runs the AreAdsRemoved
				// setter, so SwirlyUtils.HideDeviceRemoveAdsBtn is called as well.
				AreAdsRemoved = true;
			}
		}
	}

	//is there a special offer active
	internal static bool isSpecialOfferAvailable;

	//were ads removed?
	static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool areAdsRemoved;
	/// <summary>
	/// Only a true value has a side effect. Assigning false clears the flag but does not show the
	/// button again.
	/// </summary>
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool AreAdsRemoved
	{
		// The getter has no side effect.
		get{ return areAdsRemoved; }
		set
		{
			areAdsRemoved = value;
			if (value) 
			{
				// This runs on every true assignment, including repeated ones from the
				// AreAllStagesUnlocked and GemsDoublerEnabled setters.
				SwirlyUtils.HideDeviceRemoveAdsBtn();
			}
		}
	}

	//has user bought the bundle including gems doubled?
	static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool gemsDoublerEnabled;
	/// <summary>
	/// Buying the gem doubler also implies ad removal: a true value cascades into the AreAdsRemoved
	/// setter, while false changes only this flag.
	/// </summary>
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool GemsDoublerEnabled
	{
		// The getter has no side effect.
		get{return gemsDoublerEnabled;}
		set
		{
			// The field is stored before the cascade, so a reader called from inside AreAdsRemoved
			// already sees the new value.
			gemsDoublerEnabled = value;
			if (value)
			{
				// This goes through the property so that the remove-ads button is hidden too.
				AreAdsRemoved = true;
			}
		}
	}

	//is the music / background playing
	internal static bool playBackgroundMusic;

	//are sounds played?
	internal static bool playSoundsMusic;

	//% string for the game background
	internal static string backgroundUsed;
	/// <summary>
	/// saveThemeSettings writes this with Color.ToString. readSettings parses it back with
	/// SwirlyUtils.StringToColor, and the default "RGBA(1.000, 1.000, 1.000, 1.000)" is the same
	/// text format.
	/// </summary>
	internal static Color backgroundUsedColor;

	//current language code
	internal static string currentLangCode;

	//marks if voice messages are used in game
	internal static bool playVoiceMessages;

	//remembers the date when the game was run the first time
	static DateTime firstRunDate;

	/// <summary>
	/// This is stored as the long from DateTime.ToBinary. When the key is missing, readSettings
	/// gets DateTime.FromBinary(0), which is DateTime.MinValue.
	/// </summary>
	internal static DateTime lastDateCouponUsed;

	//stores information about progress in all of the stages, stored as JSON string in PLAYERPREFS
	static StageProgress[] stageProgressArray;

	//stores information about achievements in free play, stored as JSON string in PLAYERPREFS
	static FreePlayProgress freePlayProgress;

	//stores information about the last theme + colorsnum combinatoin used (if last game was based on default wheels)
	static string userThemeForWheelAndDots;
	/// <summary>
	/// readSettings defaults this to 3. saveThemeSettings writes it together with
	/// userThemeForWheelAndDots.
	/// </summary>
	static int userColorsForWheelAndDots;

	//if userWheelTheme = default => the game will use "default" wheels
	//if userWheelTheme = geometric => the game will use geometric wheels from Resources/Wheels/Geometric/ - folder (have to be prefabs)
	internal static string userWheelTheme;

	//how many colors are currently used in pattern games
	internal static int currentColorsNumber;

	//what is the name of current wheel
	internal static string currentWheelName;

	//theme of FreePlay wheel
	internal static string freePlayWheelName;

	//colors of FreePlay wheel, for "solid" color - it will be 2, for geometric patterns it will be 3 or 4
	internal static int freePlayWheelColors;

	//freePlayWheelTheme - geometric or solid
	internal static string freePlayWheelTheme;

	//solid background color saved
	internal static Color freePlaySolidColor;

	//if true - geometric pattern will be picked randomly from pool of files
	internal static bool useRandomGeometric;

	//theme related
	internal static bool summerThemeWasAlreadySet;

	//theme related
	internal static bool backToSchoolThemeWasAlreadySet;

	//theme related
	internal static bool halloweenThemeWasAlreadySet;

	//theme related
	internal static bool christmasThemeWasAlreadySet;

	//always displaying the last geometric pattern name we were using
	internal static int lastGeometricFileName;

	//how many interstitials were displayed
	internal static int ShownInterstitials = 0;

	//from the last interstitial
	internal static float timeSinceLastAd = 0f;
	
	//storing info about which counters are used for which ad network from which counter
	internal static Boomlagoon.JSON.JSONObject interstitialOptions = null;
	/// <summary>
	/// These ad-option objects start as null. This class neither fills nor persists them, so other
	/// code has to assign them before it reads them.
	/// </summary>
	internal static Boomlagoon.JSON.JSONObject videoRewardsOptions = null;
	/// <summary>
	/// This starts as null and is not persisted by this class.
	/// </summary>
	internal static Boomlagoon.JSON.JSONObject appWallsOptions = null;

	//storing info about which networks are currently not included into rotation
	internal static int iOSAndroid_NextAdsNetwork = 0;

	//is the network currently available
	internal static bool isNetworkAvailable = false;

	//stores json with info about which special offer was displayed
	internal static Boomlagoon.JSON.JSONObject specialOfferOptions = null;
	/// <summary>
	/// The offer fields start empty, or at 1 for the multiplier, and are held only in memory here.
	/// </summary>
	internal static Boomlagoon.JSON.JSONObject offerDetails = null;
	internal static string offerTitle = "";
	internal static string offerDescr = "";
	internal static int offerMultipier = 1;
	internal static string offerURL = "";
	
	//storing current interstitian state (used for rotation)
	internal static int wallIDDisplayed = 0;
	/// <summary>
	/// None of the rotation counters and network switches below are saved by saveSettings. Only
	/// iOSAndroid_NextAdsNetwork survives a restart.
	/// </summary>
	internal static int wallCounterForAdDeals = 0;
	internal static int interstitialIDDisplayed = 0;
	internal static int interstitialCounterForAdDeals = 0;
	internal static int interstitialCounterForAdMob = 0;
	internal static int interstitialCounterForAdColony = 0;
	internal static int interstitialCounterForAppLovin = 0;
	internal static int wallCounterForCreams = 0;
	internal static int wallCounterForChartboost = 0;
	internal static int interstitialCounterForChartboost = 0;
	internal static int interstitialCounterForUnityAds = 0;
	internal static int interstitialCounterForVungle = 0;
	internal static bool useAdDealsNetworkInterstitials = true;
	internal static bool useHeyZapNetworkInterstitials = true;
	internal static bool useAdMobNetworkInterstitials  = true;

	//currently selected game
	internal static GameMode currentGameMode = GameMode.LEVELMENU;

	//number of colors currently used in the selected game mode
	internal static int getColorsForWheelInCurrentMode()
	{
		// STORYMODE is the only mode that reads currentColorsNumber. FREEPLAY, ACHIEVEMENTS and
		// every mode not listed, such as LEVELMENU, return freePlayWheelColors.
		if (Settings.currentGameMode == GameMode.FREEPLAY)
		{
			return (Settings.freePlayWheelColors);
		}
		else if (Settings.currentGameMode == GameMode.STORYMODE)
		{
			return(Settings.currentColorsNumber);
		}
		else if (Settings.currentGameMode == GameMode.ACHIEVEMENTS)
		{
			return(Settings.freePlayWheelColors);
		}
		
		return(Settings.freePlayWheelColors);
	}
	
	//wheel name in current game mode
	internal static string getWheelNameInCurrentMode()
	{
		// This has the same split as getColorsForWheelInCurrentMode: STORYMODE returns
		// currentWheelName, and every other mode returns freePlayWheelName.
		if (Settings.currentGameMode == GameMode.FREEPLAY)
		{
			return (Settings.freePlayWheelName);
		}
		else if (Settings.currentGameMode == GameMode.STORYMODE)
		{
			return(Settings.currentWheelName);
		}
		else if (Settings.currentGameMode == GameMode.ACHIEVEMENTS)
		{
			return(Settings.freePlayWheelName);
		}
		
		return(Settings.freePlayWheelName);
	}
	
	//returns wheel name based on the stage in which it is present
	internal static string getWheelNameForGameMode(GameMode curMode)
	{
		// This returns an empty string for any mode that is not one of the 17 STAGEMENU_ values,
		// FREEPLAY included. The names match getGameStateForWheelName, so STAGEMENU_PIZZA maps to
		// "Pizza" and "Pizza" maps back to STAGEMENU_PIZZA.
		string returnString = "";
		
		if (curMode == GameMode.STAGEMENU_SWIRLY)
			returnString = "Swirly";
		else if (curMode == GameMode.STAGEMENU_SQUARE)
			returnString = "Square";
		else if (curMode == GameMode.STAGEMENU_TRIANGLE)
			returnString = "Triangle";
		else if (curMode == GameMode.STAGEMENU_CIRCLE)
			returnString = "Circle";
		else if (curMode == GameMode.STAGEMENU_GEAR)
			returnString = "Gear";
		else if (curMode == GameMode.STAGEMENU_HEARTS)
			returnString = "Hearts";
		else if (curMode == GameMode.STAGEMENU_LEAVES)
			returnString = "Leaves";
		else if (curMode == GameMode.STAGEMENU_BIRTHDAY)
			returnString = "Birthday";
		else if (curMode == GameMode.STAGEMENU_ANIMALS)
			returnString = "Animals";
		else if (curMode == GameMode.STAGEMENU_PLANETS)
			returnString = "Planets";
		else if (curMode == GameMode.STAGEMENU_LOLLIPOP)
			returnString = "Lollipop";
		else if (curMode == GameMode.STAGEMENU_PIZZA)
			returnString = "Pizza";
		else if (curMode == GameMode.STAGEMENU_SUMMERTIME)
			returnString = "Summertime";
		else if (curMode == GameMode.STAGEMENU_BOYSLIFE)
			returnString = "Boyslife";
		else if (curMode == GameMode.STAGEMENU_BACKSCHOOL)
			returnString = "Backschool";
		else if (curMode == GameMode.STAGEMENU_HALLOWEEN)
			returnString = "Halloween";
		else if (curMode == GameMode.STAGEMENU_CHRISTMAS)
			returnString = "Christmas";
		
		// Callers have to handle the empty string that comes back for a mode that is not a stage.
		return (returnString);
	}

	//convertion io game states
	internal static GameMode getGameStateForWheelName(string wheelName)
	{
		// Matching uses string ==, which is case-sensitive. "swirly", null, or any unlisted name
		// leaves NOT_DEFINED in place.
		GameMode returnMode = GameMode.NOT_DEFINED;

		if (wheelName == "Swirly")
		{
			returnMode = GameMode.STAGEMENU_SWIRLY;
		}
		else if (wheelName == "Circle")
		{
			returnMode = GameMode.STAGEMENU_CIRCLE;
		}
		else if (wheelName == "Triangle")
		{
			returnMode = GameMode.STAGEMENU_TRIANGLE;
		}
		else if (wheelName == "Gear")
		{
			returnMode = GameMode.STAGEMENU_GEAR;
		}
		else if (wheelName == "Square")
		{
			returnMode = GameMode.STAGEMENU_SQUARE;
		}
		else if (wheelName == "Hearts")
		{
			returnMode = GameMode.STAGEMENU_HEARTS;
		}
		else if (wheelName == "Lollipop")
		{
			returnMode = GameMode.STAGEMENU_LOLLIPOP;
		}
		else if (wheelName == "Leaves")
		{
			returnMode = GameMode.STAGEMENU_LEAVES;
		}
		else if (wheelName == "Birthday")
		{
			returnMode = GameMode.STAGEMENU_BIRTHDAY;
		}
		else if (wheelName == "Animals")
		{
			returnMode = GameMode.STAGEMENU_ANIMALS;
		}
		else if (wheelName == "Planets")
		{
			returnMode = GameMode.STAGEMENU_PLANETS;
		}
		else if (wheelName == "Pizza")
		{
			returnMode = GameMode.STAGEMENU_PIZZA;
		}
		else if (wheelName == "Summertime")
		{
			returnMode = GameMode.STAGEMENU_SUMMERTIME;
		}
		else if (wheelName == "Boyslife")
		{
			returnMode = GameMode.STAGEMENU_BOYSLIFE;
		}
		else if (wheelName == "Backschool")
		{
			returnMode = GameMode.STAGEMENU_BACKSCHOOL;
		}
		else if (wheelName == "Halloween")
		{
			returnMode = GameMode.STAGEMENU_HALLOWEEN;
		}
		else if (wheelName == "Christmas")
		{
			returnMode = GameMode.STAGEMENU_CHRISTMAS;
		}
		
		// A name that matches nothing, null included, comes back as NOT_DEFINED.
		return (returnMode);
	}

	//unlocking free play item (with name i'n theme OR background)
	internal static void unlockFreePlayItem(string itemName, bool isBackground = false)
	{
		// freePlayProgress must already be loaded by readAchievements. Changes stay in memory
		// until saveAchievements is called. A name that matches nothing is ignored without an
		// error.
		if (isBackground == false)
		{
			//Wheel themes
			if (itemName == "Swirly")
			{
				// Wheel names cover all 17 stages, including the five that have no background
				// entry.
				freePlayProgress.isFreePlayWheelSwirlyUnlocked = true;
			}
			else if (itemName == "Circle")
			{
				freePlayProgress.isFreePlayWheelCircleUnlocked = true;
			}
			else if (itemName == "Triangle")
			{
				freePlayProgress.isFreePlayWheelTriangleUnlocked = true;
			}
			else if (itemName == "Gear")
			{
				freePlayProgress.isFreePlayWheelGearUnlocked = true;
			}
			else if (itemName == "Square")
			{
				freePlayProgress.isFreePlayWheelSquareUnlocked = true;
			}
			else if (itemName == "Hearts")
			{
				freePlayProgress.isFreePlayWheelHeartsUnlocked = true;
			}
			else if (itemName == "Lollipop")
			{
				freePlayProgress.isFreePlayWheelLollipopUnlocked = true;
			}
			else if (itemName == "Leaves")
			{
				freePlayProgress.isFreePlayWheelLeavesUnlocked = true;
			}
			else if (itemName == "Birthday")
			{
				freePlayProgress.isFreePlayWheelBirthdayUnlocked = true;
			}
			else if (itemName == "Animals")
			{
				freePlayProgress.isFreePlayWheelAnimalsUnlocked = true;
			}
			else if (itemName == "Planets")
			{
				freePlayProgress.isFreePlayWheelPlanetsUnlocked = true;
			}
			else if (itemName == "Pizza")
			{
				freePlayProgress.isFreePlayWheelPizzaUnlocked = true;
			}
			else if (itemName == "Summertime")
			{
				freePlayProgress.isFreePlayWheelSummertimeUnlocked = true;
			}
			else if (itemName == "Boyslife")
			{
				freePlayProgress.isFreePlayWheelBoyslifeUnlocked = true;
			}
			else if (itemName == "Backschool")
			{
				freePlayProgress.isFreePlayWheelBackschoolUnlocked = true;
			}
			else if (itemName == "Halloween")
			{
				freePlayProgress.isFreePlayWheelHalloweenUnlocked = true;
			}
			else if (itemName == "Christmas")
			{
				freePlayProgress.isFreePlayWheelChristmasUnlocked = true;
			}
		}
		else
		{
			//Backgrounds
			if (itemName == "Lollipop")
			{
				// Only 12 names have a background flag. Swirly, Circle, Triangle, Gear and Square
				// with isBackground true match nothing and change nothing.
				freePlayProgress.isFreeplayBGLollipopUnlocked = true;
			}
			else if (itemName == "Leaves")
			{
				freePlayProgress.isFreeplayBGLeavesUnlocked = true;
			}
			else if (itemName == "Birthday")
			{
				freePlayProgress.isFreeplayBGBirthdayUnlocked = true;
			}
			else if (itemName == "Hearts")
			{
				freePlayProgress.isFreeplayBGHeartsUnlocked = true;
			}
			else if (itemName == "Animals")
			{
				freePlayProgress.isFreeplayBGAnimalsUnlocked = true;
			}
			else if (itemName == "Planets")
			{
				freePlayProgress.isFreeplayBGPlanetsUnlocked = true;
			}
			else if (itemName == "Pizza")
			{
				freePlayProgress.isFreeplayBGPizzaUnlocked = true;
			}
			else if (itemName == "Summertime")
			{
				freePlayProgress.isFreeplayBGSummertimeUnlocked = true;
			}
			else if (itemName == "Boyslife")
			{
				freePlayProgress.isFreeplayBGBoyslifeUnlocked = true;
			}
			else if (itemName == "Backschool")
			{
				freePlayProgress.isFreeplayBGBackschoolUnlocked = true;
			}
			else if (itemName == "Halloween")
			{
				freePlayProgress.isFreeplayBGHalloweenUnlocked = true;
			}
			else if (itemName == "Christmas")
			{
				freePlayProgress.isFreeplayBGChristmasUnlocked = true;
			}
		}
	}
	
	//locking free play item
	internal static void lockFreePlayItem(string itemName, bool isBackground)
	{
		// This mirrors unlockFreePlayItem but sets each flag to false. Unlike unlockFreePlayItem,
		// isBackground has no default here, so every caller has to pass it.
		if (isBackground == false)
		{
			//Wheel themes
			if (itemName == "Swirly")
			{
				// The wheel branch covers the same 17 names as the unlock method.
				freePlayProgress.isFreePlayWheelSwirlyUnlocked = false;
			}
			else if (itemName == "Circle")
			{
				freePlayProgress.isFreePlayWheelCircleUnlocked = false;
			}
			else if (itemName == "Triangle")
			{
				freePlayProgress.isFreePlayWheelTriangleUnlocked = false;
			}
			else if (itemName == "Gear")
			{
				freePlayProgress.isFreePlayWheelGearUnlocked = false;
			}
			else if (itemName == "Square")
			{
				freePlayProgress.isFreePlayWheelSquareUnlocked = false;
			}
			else if (itemName == "Hearts")
			{
				freePlayProgress.isFreePlayWheelHeartsUnlocked = false;
			}
			else if (itemName == "Lollipop")
			{
				freePlayProgress.isFreePlayWheelLollipopUnlocked = false;
			}
			else if (itemName == "Leaves")
			{
				freePlayProgress.isFreePlayWheelLeavesUnlocked = false;
			}
			else if (itemName == "Birthday")
			{
				freePlayProgress.isFreePlayWheelBirthdayUnlocked = false;
			}
			else if (itemName == "Animals")
			{
				freePlayProgress.isFreePlayWheelAnimalsUnlocked = false;
			}
			else if (itemName == "Planets")
			{
				freePlayProgress.isFreePlayWheelPlanetsUnlocked = false;
			}
			else if (itemName == "Pizza")
			{
				freePlayProgress.isFreePlayWheelPizzaUnlocked = false;
			}
			else if (itemName == "Summertime")
			{
				freePlayProgress.isFreePlayWheelSummertimeUnlocked = false;
			}
			else if (itemName == "Boyslife")
			{
				freePlayProgress.isFreePlayWheelBoyslifeUnlocked = false;
			}
			else if (itemName == "Backschool")
			{
				freePlayProgress.isFreePlayWheelBackschoolUnlocked = false;
			}
			else if (itemName == "Halloween")
			{
				freePlayProgress.isFreePlayWheelHalloweenUnlocked = false;
			}
			else if (itemName == "Christmas")
			{
				freePlayProgress.isFreePlayWheelChristmasUnlocked = false;
			}
		}
		else
		{
			//Backgrounds
			if (itemName == "Lollipop")
			{
				// The background branch covers the same 12 names as the unlock method. Any other
				// name is ignored.
				freePlayProgress.isFreeplayBGLollipopUnlocked = false;
			}
			else if (itemName == "Leaves")
			{
				freePlayProgress.isFreeplayBGLeavesUnlocked = false;
			}
			else if (itemName == "Birthday")
			{
				freePlayProgress.isFreeplayBGBirthdayUnlocked = false;
			}
			else if (itemName == "Hearts")
			{
				freePlayProgress.isFreeplayBGHeartsUnlocked = false;
			}
			else if (itemName == "Animals")
			{
				freePlayProgress.isFreeplayBGAnimalsUnlocked = false;
			}
			else if (itemName == "Planets")
			{
				freePlayProgress.isFreeplayBGPlanetsUnlocked = false;
			}
			else if (itemName == "Pizza")
			{
				freePlayProgress.isFreeplayBGPizzaUnlocked = false;
			}
			else if (itemName == "Summertime")
			{
				freePlayProgress.isFreeplayBGSummertimeUnlocked = false;
			}
			else if (itemName == "Boyslife")
			{
				freePlayProgress.isFreeplayBGBoyslifeUnlocked = false;
			}
			else if (itemName == "Backschool")
			{
				freePlayProgress.isFreeplayBGBackschoolUnlocked = false;
			}
			else if (itemName == "Halloween")
			{
				freePlayProgress.isFreeplayBGHalloweenUnlocked = false;
			}
			else if (itemName == "Christmas")
			{
				freePlayProgress.isFreeplayBGChristmasUnlocked = false;
			}
		}
	}
	
	//returns if free play item is unlocked or not
	internal static bool isFreePlayItemUnlocked(string itemName, bool isBackground)
	{
		// For a name that matches nothing, and for a wheel-only name such as "Swirly" asked as a
		// background, control falls through to the final return false.
		if (isBackground == false)
		{
			// freePlayProgress must be non-null, so readAchievements has to run before this.
			if (itemName == "Swirly")
				return ((bool)freePlayProgress.isFreePlayWheelSwirlyUnlocked);
			else if (itemName == "Square")
				return ((bool)freePlayProgress.isFreePlayWheelSquareUnlocked);
			else if (itemName == "Triangle")
				return ((bool)freePlayProgress.isFreePlayWheelTriangleUnlocked);
			else if (itemName == "Gear")
				return ((bool)freePlayProgress.isFreePlayWheelGearUnlocked);
			else if (itemName == "Circle")
				return ((bool)freePlayProgress.isFreePlayWheelCircleUnlocked);
			else if (itemName == "Hearts")
				return ((bool)freePlayProgress.isFreePlayWheelHeartsUnlocked);
			else if (itemName == "Pizza")
				return ((bool)freePlayProgress.isFreePlayWheelPizzaUnlocked);
			else if (itemName == "Lollipop")
				return ((bool)freePlayProgress.isFreePlayWheelLollipopUnlocked);
			else if (itemName == "Leaves")
				return ((bool)freePlayProgress.isFreePlayWheelLeavesUnlocked);
			else if (itemName == "Birthday")
				return ((bool)freePlayProgress.isFreePlayWheelBirthdayUnlocked);
			else if (itemName == "Animals")
				return ((bool)freePlayProgress.isFreePlayWheelAnimalsUnlocked);
			else if (itemName == "Planets")
				return ((bool)freePlayProgress.isFreePlayWheelPlanetsUnlocked);
			else if (itemName == "Summertime")
				return ((bool)freePlayProgress.isFreePlayWheelSummertimeUnlocked);
			else if (itemName == "Boyslife")
				return ((bool)freePlayProgress.isFreePlayWheelBoyslifeUnlocked);
			else if (itemName == "Backschool")
				return ((bool)freePlayProgress.isFreePlayWheelBackschoolUnlocked);
			else if (itemName == "Halloween")
				return ((bool)freePlayProgress.isFreePlayWheelHalloweenUnlocked);
			else if (itemName == "Christmas")
				return ((bool)freePlayProgress.isFreePlayWheelChristmasUnlocked);
		}
		else
		{
			// The background list is the same 12 names as in unlockFreePlayItem.
			if (itemName == "Hearts")
				return ((bool)freePlayProgress.isFreeplayBGHeartsUnlocked);
			else if (itemName == "Pizza")
				return ((bool)freePlayProgress.isFreeplayBGPizzaUnlocked);
			else if (itemName == "Lollipop")
				return ((bool)freePlayProgress.isFreeplayBGLollipopUnlocked);
			else if (itemName == "Leaves")
				return ((bool)freePlayProgress.isFreeplayBGLeavesUnlocked);
			else if (itemName == "Birthday")
				return ((bool)freePlayProgress.isFreeplayBGBirthdayUnlocked);
			else if (itemName == "Animals")
				return ((bool)freePlayProgress.isFreeplayBGAnimalsUnlocked);
			else if (itemName == "Planets")
				return ((bool)freePlayProgress.isFreeplayBGPlanetsUnlocked);
			else if (itemName == "Summertime")
				return ((bool)freePlayProgress.isFreeplayBGSummertimeUnlocked);
			else if (itemName == "Boyslife")
				return ((bool)freePlayProgress.isFreeplayBGBoyslifeUnlocked);
			else if (itemName == "Backschool")
				return ((bool)freePlayProgress.isFreeplayBGBackschoolUnlocked);
			else if (itemName == "Halloween")
				return ((bool)freePlayProgress.isFreeplayBGHalloweenUnlocked);
			else if (itemName == "Christmas")
				return ((bool)freePlayProgress.isFreeplayBGChristmasUnlocked);
		}
		
		// An unknown name reads as locked.
		return (false);
	}
	
	//is stage completed?
	internal static bool isStageCompleted(string stageName) 
	{
		// FREEPLAY has no star record, so it never counts as completed.
		if (stageName == "FREEPLAY")
		{
			return (false);
		}
		
		StageProgress existingProgress = null;
		// A name with no StageProgress, such as "10 CREDITS" or a misspelling, is reported as not
		// completed instead of raising an error.
		existingProgress = getStageProgressForName (stageName);
		
		if (existingProgress == null) 
		{
			return(false);
		}
		
		// A stage counts as completed when it has at least one star for each of the 2, 3, 4 and 5
		// color counts. For example, stars of 3, 1, 2 and 0 give false because the 5-color count
		// has none.
		if (existingProgress.stars2Colors != 0 && 
		    existingProgress.stars3Colors != 0 && 
		    existingProgress.stars4Colors != 0 && 
		    existingProgress.stars5Colors != 0) 
		{
			return(true);
		}
		else
		{
			return (false);
		}
	}

	//is stage unlocked?
	internal static bool isStageUnlocked(string stageName)
	{
		// Free play's lock flag lives in freePlayProgress rather than in the stage array, so it is
		// read there.
		if (stageName == "FREEPLAY")
		{
			return ((bool)freePlayProgress.isFreePlayUnlocked);
		}
		
		StageProgress existingProgress = null;
		existingProgress = getStageProgressForName (stageName);
		
		if (existingProgress == null) 
		{
			// Names without a StageProgress entry, "10 CREDITS" among them, read as locked.
			return(false);
		}
		
		return ((bool)existingProgress.isUnLocked);
	}

	//does stage have all stars?
	internal static bool isStageAllStars(string stageName)
	{
		// FREEPLAY never counts as all-stars.
		if (stageName == "FREEPLAY")
		{
			return (false);
		}
		
		StageProgress existingProgress = null;
		existingProgress = getStageProgressForName (stageName);
		
		if (existingProgress == null) 
		{
			return(false);
		}
		
		// 3 is the most setStarsForStage ever assigns, so this asks for the maximum on all four
		// color counts. For example, 3, 3, 3 and 2 gives false.
		if (existingProgress.stars2Colors == 3 && 
		    existingProgress.stars3Colors == 3 && 
		    existingProgress.stars4Colors == 3 && 
		    existingProgress.stars5Colors == 3) 
		{
			return(true);
		}
		else
		{
			return (false);
		}
	}

	//returns the saved stageProgress for name
	internal static StageProgress getStageProgressForName(string stageName)
	{
		// Every lookup is logged, including those made by the pricing and unlock helpers.
		SwirlyUtils.MyLogger(stageName);
		//there is no stage progress defined for free play
		if (stageName == "FREEPLAY")
		{
			return (null);
		}

		// "10 CREDITS" has a price in getStagePrice but no progress entry, so it is cut off here
		// before the array search.
		if (stageName == "10 CREDITS")
		{
			return(null);
		}

		// Depending on the index check that follows, SwirlyUtils.findCurrentProgress returns -1
		// when no entry has this name. stageProgressArray must already be built by
		// readStageProgress.
		int indexOfCurrenctStage = SwirlyUtils.findCurrentProgress(stageProgressArray, stageName);
		
		if (indexOfCurrenctStage != -1) 
		{
			// The returned object is the live array entry, so changes callers make to it reach
			// saveStagesProgress without any copy back.
			return(stageProgressArray[indexOfCurrenctStage]);
		}

		// Returns null when the name is not in the array.
		return (null);
	}
	
	//returns info about stage preceding the stage defined in parammeter
	internal static string getPrecedingStageName(string forStage)
	{
		// This encodes the unlock chain Swirly → Lollipop → Gear → Square → Leaves → Circle →
		// Triangle → Pizza → Hearts → Birthday → Animals → Planets → Summertime → Boyslife →
		// Backschool → Halloween → Christmas. That order differs from the array order in
		// initStagesProgress, which does not matter because lookups go by name.
		string stageName = "";
		
		if (forStage == "Swirly")
		{
			// The first stage has no predecessor. An unknown name also returns an empty string, so
			// callers cannot tell the two cases apart from the result.
			stageName = "";
		}
		else if (forStage == "Lollipop")
		{
			stageName = "Swirly";
		}
		else if (forStage == "Gear")
		{
			stageName = "Lollipop";
		}
		else if (forStage == "Square")
		{
			stageName = "Gear";
		}
		else if (forStage == "Leaves")
		{
			stageName = "Square";
		}
		else if (forStage == "Circle")
		{
			stageName = "Leaves";
		}
		else if (forStage == "Triangle")
		{
			stageName = "Circle";
		}
		else if (forStage == "Pizza")
		{
			stageName = "Triangle";
		}
		else if (forStage == "Hearts")
		{
			stageName = "Pizza";
		}
		else if (forStage == "Birthday")
		{
			stageName = "Hearts";
		}
		else if (forStage == "Animals")
		{
			stageName = "Birthday";
		}
		else if (forStage == "Planets")
		{
			stageName = "Animals";
		}
		else if (forStage == "Summertime")
		{
			stageName = "Planets";
		}
		else if (forStage == "Boyslife")
		{
			stageName = "Summertime";
		}
		else if (forStage == "Backschool")
		{
			stageName = "Boyslife";
		}
		else if (forStage == "Halloween")
		{
			stageName = "Backschool";
		}
		else if (forStage == "Christmas")
		{
			stageName = "Halloween";
		}
		
		// Returns the name of the stage that comes before forStage, or an empty string.
		return (stageName);
	}
	
	//unlocking stage given in parameter
	internal static void unlockLevel(string stageName)
	{
		// Free play is unlocked through freePlayProgress rather than through a StageProgress
		// entry.
		if (stageName == "FREEPLAY")
		{
			freePlayProgress.isFreePlayUnlocked = true;
			
			// The early return keeps "FREEPLAY" from reaching the stage lookup, which would give
			// null for it.
			return;
		}
		
		StageProgress existingProgress = null;
		existingProgress = getStageProgressForName (stageName);
		
		// An unknown stage name is ignored without an error. Nothing is saved until
		// saveStagesProgress runs.
		if (existingProgress != null) 
		{
			existingProgress.isUnLocked = true;
		}
	}
	
	//helper function - is called when purchase is finalized
	internal static void unlockAllStages()
	{
		// Only the 17 stage entries are unlocked. The free-play flag in freePlayProgress is left
		// as it is.
		int i = -1;
		for (i = 0; i < stageProgressArray.Length; i++)
		{
			stageProgressArray[i].isUnLocked = true;
		}

		// A GameControllerScript must be present in the scene, because its LevelSelector is read
		// without a null check.
		GameControllerScript gameController = (GameControllerScript)GameObject.FindObjectOfType (typeof(GameControllerScript));
		// hideLevelMenu(false) is called only while the level selector is active, so a closed menu
		// is left alone.
		if (gameController.LevelSelector.activeSelf)
		{
			gameController.hideLevelMenu(false);
		}
	}
	
	//resets the high scores of every stage; stars and unlocks stay
	internal static void resetStagesHighScores()
	{
		// Only the four per-color high scores are reset to 0. Stars, unlock flags and the global
		// highScoreValue stay as they are, and nothing is written until saveStagesProgress runs.
		for (int i = 0; i < stageProgressArray.Length; i++)
		{
			stageProgressArray[i].highScore2Colors = 0;
			stageProgressArray[i].highScore3Colors = 0;
			stageProgressArray[i].highScore4Colors = 0;
			stageProgressArray[i].highScore5Colors = 0;
		}
	}
	
	//determines how much it is in iAPs supported by the game to unlock particular level
	/// <summary>
	/// Gets the stage price.
	/// </summary>
	/// <returns>The stage price.</returns>
	/// <param name="stageName">Stage name.</param>
	internal static int getStagePrice(string stageName)
	{
		// Any name not in the list returns -1, "Swirly" included; Swirly has no price here and is
		// the one stage initStagesProgress creates unlocked. Stages are priced in tiers: eight at
		// 1000, then 2000, 3000 and 4000. "10 CREDITS" costs 800 and "FREEPLAY" costs 100.
		int resultPrice = -1;

		if (stageName == "10 CREDITS")
			resultPrice = 800;
		else if (stageName == "FREEPLAY")
			resultPrice = 100;
		else if (stageName == "Circle")
			resultPrice = 1000;
		else if (stageName == "Square")
			resultPrice = 1000;
		else if (stageName == "Triangle")
			resultPrice = 1000;
		else if (stageName == "Gear")
			resultPrice = 1000;
		else if (stageName == "Hearts")
			resultPrice = 1000;
		else if (stageName == "Lollipop")
			resultPrice = 1000;
		else if (stageName == "Pizza")
			resultPrice = 1000;
		else if (stageName == "Leaves")
			resultPrice = 1000;
		else if (stageName == "Birthday")
			resultPrice = 2000;
		else if (stageName == "Animals")
			resultPrice = 2000;
		else if (stageName == "Planets")
			resultPrice = 2000;
		else if (stageName == "Summertime")
			resultPrice = 3000;
		else if (stageName == "Boyslife")
			resultPrice = 3000;
		else if (stageName == "Backschool")
			resultPrice = 3000;
		else if (stageName == "Halloween")
			resultPrice = 4000;
		else if (stageName == "Christmas")
			resultPrice = 4000;

		// Callers need to treat -1 as "no price".
		return (resultPrice);
	}

	/// <summary>
	/// Gets the price for stage colors.
	/// </summary>
	/// <returns>The stage colors price.</returns>
	/// <param name="stageName">Stage name.</param>
	internal static int getStageColorsPrice(string stageName)
	{
		// Unlike the other price methods, this starts at 300 rather than -1, so any unlisted name
		// gets the base price. For example, "Swirly" or a misspelled name gives 300 and
		// "Halloween" gives 1000.
		int resultPrice = 300;

		//seasonal stages cost more than normal ones
		SwirlyUtils.MyLogger (stageName);
		// The tiers are 500 for Birthday, Animals and Planets, 700 for Summertime, Boyslife and
		// Backschool, and 1000 for Halloween and Christmas.
		if (stageName == "Birthday")
			resultPrice = 500;
		else if (stageName == "Animals")
			resultPrice = 500;
		else if (stageName == "Planets")
			resultPrice = 500;
		else if (stageName == "Summertime")
			resultPrice = 700;
		else if (stageName == "Boyslife")
			resultPrice = 700;
		else if (stageName == "Backschool")
			resultPrice = 700;
		else if (stageName == "Halloween")
			resultPrice = 1000;
		else if (stageName == "Christmas")
			resultPrice = 1000;
		
		// This method never returns a negative value.
		return (resultPrice);
	}
	
	//determines the price of particular item (background or wheel design) defined by itemName and isBG parameter
	internal static int getItemPrice(string itemName, bool isBG)
	{
		// An unknown name, or "Swirly" as either a wheel or a background, returns -1.
		int resultPrice = -1;

		if (isBG == false)
		{
			// Wheel tiers are 400, 800, 1000 and 1500, following the same grouping as the stage
			// prices.
			if (itemName == "Circle")
				resultPrice = 400;
			else if (itemName == "Square")
				resultPrice = 400;
			else if (itemName == "Triangle")
				resultPrice = 400;
			else if (itemName == "Gear")
				resultPrice = 400;
			else if (itemName == "Hearts")
				resultPrice = 400;
			else if (itemName == "Lollipop")
				resultPrice = 400;
			else if (itemName == "Pizza")
				resultPrice = 400;
			else if (itemName == "Leaves")
				resultPrice = 400;
			else if (itemName == "Birthday")
				resultPrice = 800;
			else if (itemName == "Animals")
				resultPrice = 800;
			else if (itemName == "Planets")
				resultPrice = 800;
			else if (itemName == "Summertime")
				resultPrice = 1000;
			else if (itemName == "Boyslife")
				resultPrice = 1000;
			else if (itemName == "Backschool")
				resultPrice = 1000;
			else if (itemName == "Halloween")
				resultPrice = 1500;
			else if (itemName == "Christmas")
				resultPrice = 1500;
		}
		else
		{
			// Backgrounds cover the same 12 names used in unlockFreePlayItem. Summertime, Boyslife
			// and Backschool share the 1000 tier with Birthday, Animals and Planets.
			if (itemName == "Hearts")
				resultPrice = 600;
			else if (itemName == "Lollipop")
				resultPrice = 600;
			else if (itemName == "Pizza")
				resultPrice = 600;
			else if (itemName == "Leaves")
				resultPrice = 600;
			else if (itemName == "Birthday")
				resultPrice = 1000;
			else if (itemName == "Animals")
				resultPrice = 1000;
			else if (itemName == "Planets")
				resultPrice = 1000;
			else if (itemName == "Summertime")
				resultPrice = 1000;
			else if (itemName == "Boyslife")
				resultPrice = 1000;
			else if (itemName == "Backschool")
				resultPrice = 1000;
			else if (itemName == "Halloween")
				resultPrice = 1500;
			else if (itemName == "Christmas")
				resultPrice = 1500;
		}

		// Returns the price, or -1 when nothing matched.
		return (resultPrice);
	}

	//lock stage
	internal static void lockStage(string stageName)
	{
		// This mirrors unlockLevel: FREEPLAY clears the free-play flag, and any other name clears
		// the stage's isUnLocked.
		if (stageName == "FREEPLAY")
		{
			freePlayProgress.isFreePlayUnlocked = false;
			
			return;
		}
		
		StageProgress existingProgress = null;
		existingProgress = getStageProgressForName (stageName);
		
		// An unknown name is ignored, and nothing is saved here.
		if (existingProgress != null) 
		{
			existingProgress.isUnLocked = false;
		}
	}

	//unlock colors (for particular stage defined by name)
	internal static void unlockColors(string stageName, int colorsNum)
	{
		StageProgress existingProgress = null;
		existingProgress = getStageProgressForName (stageName);
		
		if (existingProgress != null)
		{
			// Only 3, 4 and 5 colors have unlock flags. A value of 2, or anything outside 3 to 5,
			// changes nothing.
			switch (colorsNum) 
			{
				case 3:
				{
					existingProgress.unlocked3colors = true;
					break;
				}
				case 4:
				{
					existingProgress.unlocked4colors = true;
					break;
				}
				case 5:
				{
					existingProgress.unlocked5colors = true;
					break;
				}
			}
		}
	}
	
	//saves score for the stage given as parameter
	internal static void setStarsForStage(string stageName, int stageColors, int currentScore)
	{
		StageProgress existingProgress = null;
		existingProgress = getStageProgressForName (stageName);
		
		if (existingProgress != null)
		{
			//update stars for stage (NO FREEPLAY STARS)
			int newStars = 0;
			
			// Star thresholds: 50 or more gives 3, 30 to 49 gives 2, 15 to 29 gives 1, and
			// anything lower gives 0. For example, a score of 42 earns 2 stars.
			if (currentScore >= 50)
			{
				newStars = 3;
			}
			else if (currentScore >= 30)
			{
				newStars = 2;
			}
			else if (currentScore >= 15)
			{
				newStars = 1;
			}
			else
			{
				newStars = 0;
			}
			
			// Stars and high scores for each color count only ever rise. With 3 stored stars and a
			// score of 20, the stars stay at 3 and the high score changes only if 20 is above the
			// old one. A color count outside 2 to 5 records nothing.
			switch (stageColors) 
			{
				case 2:
				{
					// The strict < comparison means an equal result leaves the stored value
					// untouched.
					if (existingProgress.stars2Colors < newStars) 
					{
						existingProgress.stars2Colors = newStars;
					}
				
					//high score
					if (existingProgress.highScore2Colors < currentScore)
					{
						existingProgress.highScore2Colors = currentScore;
					}
					break;
				}
				case 3:
				{
					if (existingProgress.stars3Colors < newStars) 
					{
						existingProgress.stars3Colors = newStars;
					}
				
					//high score
					if (existingProgress.highScore3Colors < currentScore)
					{
						existingProgress.highScore3Colors = currentScore;
					}
					break;
				}
				case 4:
				{
					if (existingProgress.stars4Colors < newStars) 
					{
						existingProgress.stars4Colors = newStars;
					}
				
					//high score
					if (existingProgress.highScore4Colors < currentScore)
					{
						existingProgress.highScore4Colors = currentScore;
					}
					break;
				}
				case 5:
				{
					if (existingProgress.stars5Colors < newStars) 
					{
						existingProgress.stars5Colors = newStars;
					}
				
					//high score
					if (existingProgress.highScore5Colors < currentScore)
					{
						existingProgress.highScore5Colors = currentScore;
					}
					break;
				}
			}
		}
	}

	//initializes stagesArray
	private static void initStagesProgress()
	{
		// The size 17 matches the stage names used by the helpers above. Adding a stage means
		// growing this array and extending each name switch in the class.
		stageProgressArray = new StageProgress[17];
		StageProgress progress = null;
		progress = new StageProgress();
		progress.name = "Halloween";
		stageProgressArray[0] = progress;
		
		progress = new StageProgress();
		progress.name = "Swirly";
		// Swirly is the only stage that starts unlocked. Every other entry keeps whatever
		// isUnLocked value a new StageProgress has, until setFromJSON overwrites it.
		progress.isUnLocked = true;
		stageProgressArray[1] = progress;
		
		progress = new StageProgress();
		progress.name = "Lollipop";
		stageProgressArray[2] = progress;
		
		progress = new StageProgress();
		progress.name = "Square";
		stageProgressArray[3] = progress;
		
		progress = new StageProgress();
		progress.name = "Leaves";
		stageProgressArray[4] = progress;
		
		progress = new StageProgress();
		progress.name = "Gear";
		stageProgressArray[5] = progress;
		
		progress = new StageProgress();
		progress.name = "Triangle";
		stageProgressArray[6] = progress;
		
		progress = new StageProgress();
		progress.name = "Pizza";
		stageProgressArray[7] = progress;
		
		progress = new StageProgress();
		progress.name = "Hearts";
		stageProgressArray[8] = progress;
		
		progress = new StageProgress();
		progress.name = "Birthday";
		stageProgressArray[9] = progress;
		
		progress = new StageProgress();
		progress.name = "Animals";
		stageProgressArray[10] = progress;
		
		progress = new StageProgress();
		progress.name = "Planets";
		stageProgressArray[11] = progress;
		
		progress = new StageProgress();
		progress.name = "Summertime";
		stageProgressArray[12] = progress;
		
		progress = new StageProgress();
		progress.name = "Boyslife";
		stageProgressArray[13] = progress;
		
		progress = new StageProgress();
		progress.name = "Backschool";
		stageProgressArray[14] = progress;
		
		progress = new StageProgress();
		progress.name = "Circle";
		stageProgressArray[15] = progress;
		
		progress = new StageProgress();
		progress.name = "Christmas";
		// Indexes 0 to 16 are all filled, so the loops in this class never meet a null entry.
		stageProgressArray[16] = progress;
	}
	
	//save all progress to JSON
	internal static void saveStagesProgress()
	{
		//just serializng the StageProgressto JSON
		for (int j = 0; j < stageProgressArray.Length; j++)
		{
			// The preference key is built from the stage name, so renaming a stage makes the saved
			// progress under the old name unreachable.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(string.Format("StageProgress_{0}", stageProgressArray[j].name), stageProgressArray[j].getAsJSON());
		}
	}

	//reads all progress from JSON to saved structure
	internal static void readStageProgress()
	{
		// The array is rebuilt from scratch first, so each entry starts from its defaults and then
		// takes whatever setFromJSON reads from the stored string.
		initStagesProgress ();
		//initializes stagesArray with info, does not unlock stages
		for (int j = 0; j < stageProgressArray.Length; j++)
		{
			// setFromJSON receives the stage name along with the stored string read under the same
			// key format that saveStagesProgress writes.
			stageProgressArray[j].setFromJSON(stageProgressArray[j].name, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(string.Format("StageProgress_{0}", stageProgressArray[j].name)));
		}
	}

	//loading achievements
	internal static void readAchievements()
	{
		// A fresh object replaces freePlayProgress, so unsaved free-play changes made earlier are
		// lost when this runs.
		FreePlayProgress progress = new FreePlayProgress ();

		// When the key is missing, an empty string is passed to setFromJSON.
		progress.setFromJSON (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("FreePlayProgress", ""));
		// freePlayProgress is assigned only after parsing, so a failure in setFromJSON leaves the
		// previous object in place.
		freePlayProgress = progress;
	}

	//saving achievements
	internal static void saveAchievements()
	{
		// freePlayProgress must be non-null, so readAchievements has to run first.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("FreePlayProgress", freePlayProgress.getAsJSON());
	}
	
	/// <summary>
	/// This maps nine fixed words to integers. For example, "piecset" gives 500, "pieczero" gives
	/// 50 and "dwa" gives 2. Any other string, null included, gives -1, and the int is then
	/// converted implicitly to ObscuredInt.
	/// </summary>
	internal static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt translatePLToInt(string plTXT)
	{
		if (plTXT == "zero")
		{
			return(0);
		}
		else if (plTXT == "jeden")
		{
			return(1);
		}
		else if (plTXT == "piec")
		{
			return(5);
		}
		else if (plTXT == "szesc")
		{
			return(6);
		}
		else if (plTXT == "osiem")
		{
			return(8);
		}
		else if (plTXT == "cztery")
		{
			return(4);
		}
		else if (plTXT == "pieczero")
		{
			return(50);
		}
		else if (plTXT == "piecset")
		{
			return(500);
		}
		else if (plTXT == "dwa")
		{
			return(2);
		}

		// A word outside the list gives -1, which would then become a first-run default in
		// readSettings.
		return (-1);
	}

	//read settings like gem value, global high score, theme and sound preferences and so on
	internal static void readSettings()
	{
		// A GameControllerScript must exist in the scene when this runs, because its fields are
		// read here without checks.
		GameControllerScript gmc = (GameControllerScript)GameObject.FindObjectOfType (typeof(GameControllerScript));

		// The second argument is used only when the key has never been saved. Once a value is
		// stored, the controller's field is ignored.
		highScoreValue = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("highScoreValue", translatePLToInt(gmc.SHS));
		highLevelValue = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("highLevelValue", translatePLToInt(gmc.SHL));

		userAccountLogin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("userAccountLogin", "?");
		userAccountPassword = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("userAccountPassword", "");

		gemsValue = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("gemsValue", translatePLToInt(gmc.SGV));

		// Leaderboard filters are stored as the int values of their enums and cast back when read.
		LBFiltersDate = (LeaderBoardFiltersDate)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("LBFiltersDate", (int)LeaderBoardFiltersDate.LeaderBoardFiltersDate_AllTimeTop_Photon);
		LBFiltersOS = (LeaderBoardFiltersOS)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("LBFiltersOS", (int)LeaderBoardFiltersOS.LeaderBoardFiltersOS_All_Photon);
		SwirlyUtils.MyLogger ("date: " + LBFiltersDate);
		SwirlyUtils.MyLogger ("os: " + LBFiltersOS);

		gamesPlayedValue = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("gamesPlayedValue", translatePLToInt(gmc.SGP));
		playBackgroundMusic = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("playBackgroundMusic", true);
		playSoundsMusic = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("playSoundsMusic", true);
		// Sound settings are applied to the controller right away. playBackgroundMusic is only
		// loaded here.
		gmc.turnOnOffSounds(playSoundsMusic);
		bonusContinueCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("bonusContinueCount", translatePLToInt(gmc.SBC));
		timePlayed = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("timePlayed", 0);
		// The default of 1 is raised to 2 by the first saveSettings call, because that method
		// pre-increments before storing.
		gameRunCounter = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("gameRunCounter", 1);
		userHasRatedTheApp = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("userHasRatedTheApp", false);
		// A missing key gives DateTime.FromBinary(0), which saveSettings treats as "first run not
		// yet recorded".
		firstRunDate = DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong ("firstRunDate", 0));
		lastDateCouponUsed = DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong ("lastDateCouponUsed", 0));
		playVoiceMessages = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("playVoiceMessages", true);
		backgroundUsed = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("backgroundUsed", "16");
		// The default string has the format Color.ToString produces, which is how
		// saveThemeSettings writes this value.
		backgroundUsedColor = SwirlyUtils.StringToColor(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("backgroundUsedColor", "RGBA(1.000, 1.000, 1.000, 1.000)"));
		
		userThemeForWheelAndDots = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("userThemeForWheelAndDots", "Swirly");
		userColorsForWheelAndDots = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("userColorsForWheelAndDots", 3);
		userWheelTheme = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("userWheelTheme", "Geometric");
		freePlayWheelName = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("freePlayWheelName", "Swirly");
		freePlayWheelColors = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("freePlayWheelColors", 3);
		freePlayWheelTheme = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("freePlayWheelTheme", "Geometric");
		// This value is written with SwirlyUtils.ColorToString in saveThemeSettings and read with
		// SwirlyUtils.StringToColor here.
		freePlaySolidColor = SwirlyUtils.StringToColor(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("freePlaySolidColor", "RGBA(0.580, 0.627, 0.831, 1.000)"));
		useRandomGeometric = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("useRandomGeometric", true);
		lastGeometricFileName = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("lastGeometricFileName", 1);
		
		currentLangCode = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("currentLangCode", "SYS");
		// The language is switched right after loading, before any stage data is read.
		Translator.SwitchLanguage(Settings.currentLangCode);
		// Only the summer and back-to-school flags are loaded and saved.
		// halloweenThemeWasAlreadySet and christmasThemeWasAlreadySet are held only in memory by
		// this class.
		summerThemeWasAlreadySet = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("summerThemeWasAlreadySet", false);
		backToSchoolThemeWasAlreadySet = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("backToSchoolThemeWasAlreadySet", false);
		iOSAndroid_NextAdsNetwork = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("iOSAndroid_NextAdsNetwork", 0);

		// These two calls build stageProgressArray and freePlayProgress, which every stage and
		// free-play helper above dereferences.
		readStageProgress ();
		readAchievements ();
	}
	
	//save all game settings
	internal static void saveSettings()
	{
		// The counter goes up on every saveSettings call and the new value is stored. For example,
		// a loaded 1 becomes 2 both in memory and in prefs.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("gameRunCounter", ++gameRunCounter);

		// firstRunDate still holds the FromBinary(0) value only when nothing was stored at load
		// time, so the current time is written only in that case. The in-memory field itself is
		// not changed here.
		if (DateTime.FromBinary(0) == firstRunDate)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong ("firstRunDate", System.DateTime.Now.ToBinary());
		}
		
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong ("lastDateCouponUsed", lastDateCouponUsed.ToBinary());
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool ("userHasRatedTheApp", userHasRatedTheApp);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool ("playVoiceMessages", playVoiceMessages);
		
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("currentLangCode", currentLangCode);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("playBackgroundMusic", playBackgroundMusic);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("playSoundsMusic", playSoundsMusic);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("iOSAndroid_NextAdsNetwork", iOSAndroid_NextAdsNetwork);
		
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("userAccountLogin", userAccountLogin);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("userAccountPassword", userAccountPassword);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("LBFiltersDate", (int)LBFiltersDate);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("LBFiltersOS", (int) LBFiltersOS);
		// The filters just written are read straight back into the fields, so the logged values
		// are what prefs now hold.
		LBFiltersDate = (LeaderBoardFiltersDate)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("LBFiltersDate", (int)LeaderBoardFiltersDate.LeaderBoardFiltersDate_AllTimeTop_Photon);
		LBFiltersOS = (LeaderBoardFiltersOS)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("LBFiltersOS", (int)LeaderBoardFiltersOS.LeaderBoardFiltersOS_All_Photon);
		SwirlyUtils.MyLogger ("2date: " + LBFiltersDate);
		SwirlyUtils.MyLogger ("2os: " + LBFiltersOS);

		// Each of these writes its own set of keys. saveSettings chains them so that one call
		// stores everything.
		saveStagesProgress ();
		saveAchievements ();
		saveThemeSettings ();
		saveUserResults ();
	}

	//2015 10 11
	internal static void saveUserResults()
	{
		// Calling this on its own stores the scores, gems, games played, time and continue count
		// without the run counter or first-run date side effects of saveSettings.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("highScoreValue", highScoreValue);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("highLevelValue", highLevelValue);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("gemsValue", gemsValue);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("gamesPlayedValue", gamesPlayedValue);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat ("timePlayed", timePlayed);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("bonusContinueCount", bonusContinueCount);
	}

	//saves user theme and colors for wheel, discs, bg and so on
	internal static void saveThemeSettings()
	{
		// currentWheelName and currentColorsNumber are not written here, so the code in this class
		// does not keep them across restarts.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("userThemeForWheelAndDots", userThemeForWheelAndDots);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("userColorsForWheelAndDots", userColorsForWheelAndDots);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("userWheelTheme", userWheelTheme);
		
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("backgroundUsed", backgroundUsed);
		// Color.ToString writes "RGBA(r, g, b, a)" with three decimals, which matches the default
		// string readSettings passes to StringToColor.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("backgroundUsedColor", backgroundUsedColor.ToString());

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("freePlayWheelName", freePlayWheelName);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("freePlayWheelColors", freePlayWheelColors);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("freePlaySolidColor", SwirlyUtils.ColorToString(freePlaySolidColor));
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("freePlayWheelTheme", freePlayWheelTheme);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool ("useRandomGeometric", useRandomGeometric);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool ("summerThemeWasAlreadySet", summerThemeWasAlreadySet);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool ("backToSchoolThemeWasAlreadySet", backToSchoolThemeWasAlreadySet);
		
		// This keeps the last geometric file number. readSettings defaults it to 1 when nothing
		// has been saved.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("lastGeometricFileName", lastGeometricFileName);
	}
}
