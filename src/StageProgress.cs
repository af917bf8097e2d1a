/*
 * Holds one stage's progress: its name, whether it is unlocked, and, for each color count from 2
 * to 5, an unlocked flag, a star count and a high score. All of these use CodeStage anti-cheat
 * obscured types. getAsJSON serializes them to a JSON string and setFromJSON restores them from
 * it. initDefault sets the starting values, and setFromJSON falls back on it when given an empty
 * string.
 */
using UnityEngine;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using Ara;

public class StageProgress {
	internal ObscuredString name;
	internal ObscuredBool isUnLocked = false;

	internal ObscuredBool unlocked2colors = true;
	internal ObscuredBool unlocked3colors = false;
	internal ObscuredBool unlocked4colors = false;
	internal ObscuredBool unlocked5colors = false;

	internal ObscuredInt stars2Colors = 0;
	internal ObscuredInt stars3Colors = 0;
	internal ObscuredInt stars4Colors = 0;
	internal ObscuredInt stars5Colors = 0;

	internal ObscuredInt highScore2Colors = 0;
	internal ObscuredInt highScore3Colors = 0;
	internal ObscuredInt highScore4Colors = 0;
	internal ObscuredInt highScore5Colors = 0;

	internal string getAsJSON(){
		return new JSONObject() {
			{ "name", (string)name },
			{ "isUnLocked", (bool)isUnLocked},
			{ "unlocked2colors", (bool)unlocked2colors },
			{ "unlocked3colors", (bool)unlocked3colors },
			{ "unlocked4colors", (bool)unlocked4colors },
			{ "unlocked5colors", (bool)unlocked5colors },
			{ "stars2Colors", (int)stars2Colors },
			{ "stars3Colors", (int)stars3Colors },
			{ "stars4Colors", (int)stars4Colors },
			{ "stars5Colors", (int)stars5Colors },
			{ "highScore2Colors", (int)highScore2Colors },
			{ "highScore3Colors", (int)highScore3Colors },
			{ "highScore4Colors", (int)highScore4Colors },
			{ "highScore5Colors", (int)highScore5Colors },
		}.ToString();
	}

	/// <summary>
	/// Starts the stage named objName fresh. Only a stage called exactly "Swirly" (case-sensitive)
	/// starts unlocked, the 2-color option is open in every stage, and all stars and scores are
	/// zero.
	/// </summary>
	internal void initDefault(string objName){
		name = objName;
		if(objName == "Swirly")
			isUnLocked = true;
		else
			isUnLocked = false;
		unlocked2colors = true;
		unlocked3colors = false;
		unlocked4colors = false;
		unlocked5colors = false;

		stars2Colors = 0;
		stars3Colors = 0;
		stars4Colors = 0;
		stars5Colors = 0;

		highScore2Colors = 0;
		highScore3Colors = 0;
		highScore4Colors = 0;
		highScore5Colors = 0;
	}

	/// <summary>
	/// The stage name always comes from objName, not from the "name" key that getAsJSON writes, so
	/// the caller decides which stage a string belongs to. As in initDefault, only the exact empty
	/// string takes the default path.
	/// </summary>
	internal void setFromJSON(string objName, string json){
		if(json == "") {
			initDefault(objName);
			return;
		}
		JSONObject characterStage = JSONObject.Parse(json);
		name = objName;
		isUnLocked = characterStage.GetBoolean ("isUnLocked");
		unlocked2colors = characterStage.GetBoolean ("unlocked2colors");
		unlocked3colors = characterStage.GetBoolean ("unlocked3colors");
		unlocked4colors = characterStage.GetBoolean ("unlocked4colors");
		unlocked5colors = characterStage.GetBoolean ("unlocked5colors");
		// GetNumber returns a double, and the int cast drops any fraction toward zero. For
		// example, 3.9 becomes 3 and -2.5 becomes -2.
		stars2Colors = (int)characterStage.GetNumber ("stars2Colors");
		stars3Colors = (int)characterStage.GetNumber ("stars3Colors");
		stars4Colors = (int)characterStage.GetNumber ("stars4Colors");
		stars5Colors = (int)characterStage.GetNumber ("stars5Colors");
		highScore2Colors = (int)characterStage.GetNumber ("highScore2Colors");
		highScore3Colors = (int)characterStage.GetNumber ("highScore3Colors");
		highScore4Colors = (int)characterStage.GetNumber ("highScore4Colors");
		highScore5Colors = (int)characterStage.GetNumber ("highScore5Colors");
	}

}
