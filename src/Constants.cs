/*
 * Holds the colors and name strings shared across the game. Colors are written as Color32 byte
 * values from 0 to 255 and stored as Color, which holds each channel as a float from 0 to 1, so
 * 128 becomes about 0.5. They are static readonly rather than const because a Color value cannot
 * be a compile-time constant. The wheel and theme names are const strings and so can serve as
 * switch labels; AudioManager compares the same spellings, such as "Summertime" and "Halloween",
 * as inline literals, so a renamed constant will not match there.
 */
using UnityEngine;

public class Constants {	
	public static readonly Color colorRedBallEffect = new Color32(195, 16, 30, 255);
    public static readonly Color colorGreenBallEffect = new Color32(113, 167, 58, 255);
	public static readonly Color colorYellowBallEffect = new Color32(228, 182, 33, 255);
	public static readonly Color colorBlueBallEffect = new Color32(90, 135, 181, 255);
    public static readonly Color colorWhiteBallEffect = new Color32(228, 228, 228, 255);
	/// <summary>
	/// Dark text for light backgrounds; BackgroundAnimator applies it to "cartoon" backgrounds.
	/// </summary>
	public static readonly Color colorForLightBG = new Color32(30, 30, 30, 255);
	/// <summary>
	/// Light text for dark backgrounds, used for every background that is not "cartoon".
	/// </summary>
	public static readonly Color colorForDarkBG = new Color32(248, 248, 248, 255);
	public static readonly Color greyStars = new Color32(128, 128, 128, 255);
	public static readonly Color colorForCameraBgLollipop = new Color32(254, 141, 149, 255);
	public static readonly Color colorForCameraBgHearts = new Color32(51, 26, 43, 255);
	public static readonly Color colorForCameraBgPizza = new Color32(213, 199, 149, 255);
	public static readonly Color colorForCameraBgLeaves = new Color32(0, 169, 158, 255);
	public static readonly Color colorForCameraBgAnimals = new Color32(197, 243, 233, 255);
	public static readonly Color colorForCameraBgBirthday = new Color32(0, 170, 213, 255);
	/// <summary>
	/// Alpha 0 makes this color fully transparent whatever its RGB values.
	/// </summary>
	public static readonly Color colorForCameraBgPlanets = new Color32(0, 255, 0, 0);
	/// <summary>
	/// Alpha 0 here as well, so the color is transparent.
	/// </summary>
	public static readonly Color colorForCameraBgSummertime = new Color32(249, 229, 199, 0);
	public static readonly Color colorForCameraBgBoyslife = new Color32(173, 206, 242, 255);
	public static readonly Color colorForCameraBgBackschool = new Color32(255, 253, 240, 255);
	public static readonly Color colorForCameraBgHalloween = new Color32(0, 48, 43, 255);
	/// <summary>
	/// Same value as the Halloween camera color.
	/// </summary>
	public static readonly Color colorForCameraBgChristmas = new Color32(0, 48, 43, 255);
	public static readonly Color colorForActiveTab = new Color32(251, 199, 24, 255);
	public static readonly Color colorForInActiveTab = new Color32(58, 58, 58, 255);
	public static readonly Color colorForHighlightenBTN = new Color32(251, 199, 24, 255);
	public static readonly Color colorForGrayedBTN = new Color32(169, 169, 169, 255);
	public static readonly Color goldStarColor = new Color32(255, 241, 193, 255);
	/// <summary>
	/// Black at alpha 115 of 255, about 45 percent opacity.
	/// </summary>
	public static readonly Color goldStarColorGrayed = new Color32(0, 0, 0, 115);
	/// <summary>
	/// Alpha 50 of 255, about 0.2 opacity.
	/// </summary>
	public static readonly Color colorIconLocked = new Color32(255, 255, 255, 50);
	/// <summary>
	/// Alpha 128 of 255, about 0.5 opacity.
	/// </summary>
	public static readonly Color colorIconLockedLess = new Color32(255, 255, 255, 128);
	public static readonly Color colorFullAlpha = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Alpha 150 of 255, about 0.59 opacity.
	/// </summary>
	public static readonly Color colorHalfAlpha = new Color32(255, 255, 255, 150);
	public static readonly Color colorSummerTimeLevelText = new Color32(4, 138, 148, 255);
	public static readonly Color colorBackschoolLevelText = new Color32(54, 113, 169, 255);
	public static readonly Color colorChristmasLevelText = new Color32(245, 165, 205, 255);
	public static readonly Color colorBackschoolHUDText = new Color32(140, 140, 140, 255);
	public static readonly Color colorDefaultHUDText = new Color32(255, 255, 255, 255);
	public static readonly Color colorHalloweenHUDText = new Color32(225, 150, 16, 255);
	/// <summary>
	/// Same value as the Halloween HUD text color.
	/// </summary>
	public static readonly Color colorChristmasHUDText = new Color32(225, 150, 16, 255);
	public static readonly Color boughtItemGemColor = new Color32(17, 255, 19, 255);
	public static readonly Color ErrorColorForText = new Color32(220, 22, 42, 255);
	public static readonly Color AllowedColorForText = new Color32(90, 150, 45, 255);
	public static readonly Color PlaceHolderColorForText = new Color32(50, 50, 50, 128);
	public static readonly Color colorWhite = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Wheel and theme names, usable as switch labels.
	/// </summary>
	public const string LollipopWheelName = "Lollipop";
	public const string HeartsWheelName = "Hearts";
	public const string PizzaWheelName = "Pizza";
	public const string LeavesWheelName = "Leaves";
	public const string AnimalsWheelName = "Animals";
	public const string BirthdayWheelName = "Birthday";
	public const string PlanetsWheelName = "Planets";
	public const string SummertimeWheelName = "Summertime";
	public const string BoyslifeWheelName = "Boyslife";
	public const string BackschoolWheelName = "Backschool";
	public const string HalloweenWheelName = "Halloween";
	public const string ChristmasWheelName = "Christmas";
	public const string GeometricWheelName = "Geometric";
	public const string SolidWheelName = "Solid";
	public const string randomizeSolidWheelName = "RandomizeSolid";
    /// <summary>
    /// A plain static field, neither const nor readonly, so code anywhere can reassign it, and it
    /// cannot be used as a switch label.
    /// </summary>
    public static string TWEEN_IDS_INSTAGEMENU = "TWEENID_STAGESEL_";
}
