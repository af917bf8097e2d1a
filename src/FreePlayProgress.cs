/*
 * Holds the player's free-play unlock flags (one master flag, plus one flag per wheel style and
 * per background style) and round-trips them through a JSON string. Each flag is an ObscuredBool
 * from the CodeStage anti-cheat library, so it is cast to a plain bool when written and assigned
 * back from a plain bool when read. getAsJSON writes every flag under a short fixed key, and
 * setFromJSON reads the same keys back. initDefault restores the starting values, and setFromJSON
 * also uses it when the saved string is empty. The three methods share only the instance fields
 * and need no particular call order.
 */
using UnityEngine;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using Ara;

public class FreePlayProgress {
	/// <summary>
	/// Master free-play flag. It starts true here and in initDefault, and it is saved under its own
	/// key like every per-style flag.
	/// </summary>
	internal ObscuredBool isFreePlayUnlocked = true;

	/// <summary>
	/// Wheel style flags, of which only Swirly starts unlocked. These initializers and the
	/// assignments in initDefault set the same values, so changing one starting value needs the
	/// same change in the other, or a new object and a reset object will differ.
	/// </summary>
	internal ObscuredBool isFreePlayWheelSwirlyUnlocked = true;
	internal ObscuredBool isFreePlayWheelCircleUnlocked = false;
	internal ObscuredBool isFreePlayWheelSquareUnlocked = false;
	internal ObscuredBool isFreePlayWheelTriangleUnlocked = false;
	internal ObscuredBool isFreePlayWheelGearUnlocked = false;
	internal ObscuredBool isFreePlayWheelPizzaUnlocked = false;
	internal ObscuredBool isFreePlayWheelHeartsUnlocked = false;
	internal ObscuredBool isFreePlayWheelLollipopUnlocked = false;
	internal ObscuredBool isFreePlayWheelLeavesUnlocked = false;
	internal ObscuredBool isFreePlayWheelBirthdayUnlocked = false;
	internal ObscuredBool isFreePlayWheelAnimalsUnlocked = false;
	internal ObscuredBool isFreePlayWheelPlanetsUnlocked = false;
	internal ObscuredBool isFreePlayWheelSummertimeUnlocked = false;
	internal ObscuredBool isFreePlayWheelBoyslifeUnlocked = false;
	internal ObscuredBool isFreePlayWheelBackschoolUnlocked = false;
	internal ObscuredBool isFreePlayWheelHalloweenUnlocked = false;
	internal ObscuredBool isFreePlayWheelChristmasUnlocked = false;

	/// <summary>
	/// Background style flags, of which only Geometric starts unlocked. As with the wheels, these
	/// starting values are repeated in initDefault and must be kept in step with it.
	/// </summary>
	internal ObscuredBool isFreeplayBGGeometricUnlocked = true;
	internal ObscuredBool isFreeplayBGSolidUnlocked = false;
	internal ObscuredBool isFreeplayBGPizzaUnlocked = false;
	internal ObscuredBool isFreeplayBGHeartsUnlocked = false;
	internal ObscuredBool isFreeplayBGLollipopUnlocked = false;
	internal ObscuredBool isFreeplayBGLeavesUnlocked = false;
	internal ObscuredBool isFreeplayBGBirthdayUnlocked = false;
	internal ObscuredBool isFreeplayBGAnimalsUnlocked = false;
	internal ObscuredBool isFreeplayBGPlanetsUnlocked = false;
	internal ObscuredBool isFreeplayBGSummertimeUnlocked = false;
	internal ObscuredBool isFreeplayBGBoyslifeUnlocked = false;
	internal ObscuredBool isFreeplayBGBackschoolUnlocked = false;
	internal ObscuredBool isFreeplayBGHalloweenUnlocked = false;
	internal ObscuredBool isFreeplayBGChristmasUnlocked = false;

	/// <summary>
	/// Builds a fresh JSONObject holding all 32 flags and returns its text. Each ObscuredBool is
	/// cast to bool so the stored value is plain true or false. The keys are the only link to
	/// setFromJSON, so each key here must match the one read there for that flag to come back on
	/// load.
	/// </summary>
	internal string getAsJSON(){
		return new JSONObject() {
			{ "IFPU", (bool)isFreePlayUnlocked },
			{ "IFPWSWU", (bool)isFreePlayWheelSwirlyUnlocked },
			{ "IFPWCIU", (bool)isFreePlayWheelCircleUnlocked },
			{ "IFPWSQU", (bool)isFreePlayWheelSquareUnlocked },
			{ "IFPWTRU", (bool)isFreePlayWheelTriangleUnlocked },
			{ "IFPWGEU", (bool)isFreePlayWheelGearUnlocked },
			{ "IFPWPIU", (bool)isFreePlayWheelPizzaUnlocked },
			{ "IFPWHEU", (bool)isFreePlayWheelHeartsUnlocked },
			{ "IFPWLOU", (bool)isFreePlayWheelLollipopUnlocked },
			{ "IFPWLEU", (bool)isFreePlayWheelLeavesUnlocked },
			{ "IFPWBIU", (bool)isFreePlayWheelBirthdayUnlocked },
			{ "IFPWANU", (bool)isFreePlayWheelAnimalsUnlocked },
			{ "IFPWPLU", (bool)isFreePlayWheelPlanetsUnlocked },
			{ "IFPWSLU", (bool)isFreePlayWheelSummertimeUnlocked },
			{ "IFPWBLU", (bool)isFreePlayWheelBoyslifeUnlocked },
			{ "IFPWBSU", (bool)isFreePlayWheelBackschoolUnlocked },
			{ "IFPWHWU", (bool)isFreePlayWheelHalloweenUnlocked },
			{ "IFPWCHU", (bool)isFreePlayWheelChristmasUnlocked },

			{ "IFPBGEU", (bool)isFreeplayBGGeometricUnlocked },
			{ "IFPBSOU", (bool)isFreeplayBGSolidUnlocked},
			{ "IFPBPIU", (bool)isFreeplayBGPizzaUnlocked },
			{ "IFPBHEU", (bool)isFreeplayBGHeartsUnlocked },
			{ "IFPBLOU", (bool)isFreeplayBGLollipopUnlocked },
			{ "IFPBLEU", (bool)isFreeplayBGLeavesUnlocked },
			{ "IFPBBIU", (bool)isFreeplayBGBirthdayUnlocked },
			{ "IFPBANU", (bool)isFreeplayBGAnimalsUnlocked },
			{ "IFPBPLU", (bool)isFreeplayBGPlanetsUnlocked },
			{ "IFPBSLU", (bool)isFreeplayBGSummertimeUnlocked },
			{ "IFPBBLU", (bool)isFreeplayBGBoyslifeUnlocked },
			{ "IFPBBSU", (bool)isFreeplayBGBackschoolUnlocked },
			{ "IFPBHWU", (bool)isFreeplayBGHalloweenUnlocked },
			{ "IFPBCHU", (bool)isFreeplayBGChristmasUnlocked },
		}.ToString();
	}

	/// <summary>
	/// Resets every flag to its starting value: free play, the Swirly wheel and the Geometric
	/// background become true, and everything else becomes false. It writes all 32 fields, so a
	/// reused object keeps nothing from an earlier load.
	/// </summary>
	internal void initDefault(){
		isFreePlayUnlocked = true;

		isFreePlayWheelSwirlyUnlocked = true;
		isFreePlayWheelCircleUnlocked = false;
		isFreePlayWheelSquareUnlocked = false;
		isFreePlayWheelTriangleUnlocked = false;
		isFreePlayWheelGearUnlocked = false;
		isFreePlayWheelPizzaUnlocked = false;
		isFreePlayWheelHeartsUnlocked = false;
		isFreePlayWheelLollipopUnlocked = false;
		isFreePlayWheelLeavesUnlocked = false;
		isFreePlayWheelBirthdayUnlocked = false;
		isFreePlayWheelAnimalsUnlocked = false;
		isFreePlayWheelPlanetsUnlocked = false;
		isFreePlayWheelSummertimeUnlocked = false;
		isFreePlayWheelBoyslifeUnlocked = false;
		isFreePlayWheelBackschoolUnlocked = false;
		isFreePlayWheelHalloweenUnlocked = false;
		isFreePlayWheelChristmasUnlocked = false;

		isFreeplayBGGeometricUnlocked = true;
		isFreeplayBGSolidUnlocked = false;
		isFreeplayBGPizzaUnlocked = false;
		isFreeplayBGLeavesUnlocked = false;
		isFreeplayBGBirthdayUnlocked = false;
		isFreeplayBGAnimalsUnlocked = false;
		isFreeplayBGPlanetsUnlocked = false;
		isFreeplayBGSummertimeUnlocked = false;
		isFreeplayBGHeartsUnlocked = false;
		isFreeplayBGLollipopUnlocked = false;
		isFreeplayBGBoyslifeUnlocked = false;
		isFreeplayBGBackschoolUnlocked = false;
		isFreeplayBGHalloweenUnlocked = false;
		isFreeplayBGChristmasUnlocked = false;
		return;
	}

	/// <summary>
	/// Loads the flags from text in the shape getAsJSON produces.
	/// </summary>
	internal void setFromJSON(string json){
		// Only the exact empty string takes the default path. A null or whitespace string is not
		// equal to "" and goes on to Parse.
		if(json == "") {
			initDefault();
			return;
		}
		// Each flag is overwritten from its key in the parsed object. The implicit conversion from
		// bool re-obscures the value as it is stored.
		JSONObject jsonObj = JSONObject.Parse(json);
		isFreePlayUnlocked = jsonObj.GetBoolean ("IFPU");
		isFreePlayWheelSwirlyUnlocked = jsonObj.GetBoolean ("IFPWSWU");
		isFreePlayWheelCircleUnlocked = jsonObj.GetBoolean ("IFPWCIU");
		isFreePlayWheelSquareUnlocked = jsonObj.GetBoolean ("IFPWSQU");
		isFreePlayWheelTriangleUnlocked = jsonObj.GetBoolean ("IFPWTRU");
		isFreePlayWheelGearUnlocked = jsonObj.GetBoolean ("IFPWGEU");
		isFreePlayWheelPizzaUnlocked = jsonObj.GetBoolean ("IFPWPIU");
		isFreePlayWheelHeartsUnlocked = jsonObj.GetBoolean ("IFPWHEU");
		isFreePlayWheelLollipopUnlocked = jsonObj.GetBoolean ("IFPWLOU");
		isFreePlayWheelLeavesUnlocked = jsonObj.GetBoolean ("IFPWLEU");
		isFreePlayWheelBirthdayUnlocked = jsonObj.GetBoolean ("IFPWBIU");
		isFreePlayWheelAnimalsUnlocked = jsonObj.GetBoolean ("IFPWANU");
		isFreePlayWheelPlanetsUnlocked = jsonObj.GetBoolean ("IFPWPLU");
		isFreePlayWheelSummertimeUnlocked = jsonObj.GetBoolean ("IFPWSLU");
		isFreePlayWheelBoyslifeUnlocked = jsonObj.GetBoolean ("IFPWBLU");
		isFreePlayWheelBackschoolUnlocked = jsonObj.GetBoolean ("IFPWBSU");
		isFreePlayWheelHalloweenUnlocked = jsonObj.GetBoolean ("IFPWHWU");
		isFreePlayWheelChristmasUnlocked = jsonObj.GetBoolean ("IFPWCHU");

		// Background keys are read in a different order from getAsJSON, with Hearts and Lollipop
		// coming later. This does not matter, because each line pairs one key with one field. When
		// adding a style, check its key in both methods rather than relying on position.
		isFreeplayBGGeometricUnlocked = jsonObj.GetBoolean ("IFPBGEU");
		isFreeplayBGSolidUnlocked = jsonObj.GetBoolean ("IFPBSOU");
		isFreeplayBGPizzaUnlocked = jsonObj.GetBoolean ("IFPBPIU");
		isFreeplayBGLeavesUnlocked = jsonObj.GetBoolean ("IFPBLEU");
		isFreeplayBGBirthdayUnlocked = jsonObj.GetBoolean ("IFPBBIU");
		isFreeplayBGAnimalsUnlocked = jsonObj.GetBoolean ("IFPBANU");
		isFreeplayBGPlanetsUnlocked = jsonObj.GetBoolean ("IFPBPLU");
		isFreeplayBGHeartsUnlocked = jsonObj.GetBoolean ("IFPBHEU");
		isFreeplayBGLollipopUnlocked = jsonObj.GetBoolean ("IFPBLOU");
		isFreeplayBGSummertimeUnlocked = jsonObj.GetBoolean ("IFPBSLU");
		isFreeplayBGBoyslifeUnlocked = jsonObj.GetBoolean ("IFPBBLU");
		isFreeplayBGBackschoolUnlocked = jsonObj.GetBoolean ("IFPBBSU");
		isFreeplayBGHalloweenUnlocked = jsonObj.GetBoolean ("IFPBHWU");
		isFreeplayBGChristmasUnlocked = jsonObj.GetBoolean ("IFPBCHU");
	}

}
