// The game's enums and the product list delegate.

/// <summary>
/// Current screen or play mode. The plain-shape stages Swirly, Square, Triangle, Circle and Gear
/// must keep the values 5 to 9: StageMenuController.getRandomBackground gives them random
/// backgrounds by value.
/// </summary>
public enum GameMode {
	LEVELMENU = 0,
	FREEPLAY = 1,
	STORYMODE = 2,
	ACHIEVEMENTS = 3,
	NOT_DEFINED = 4,
	STAGEMENU_SWIRLY = 5,
	STAGEMENU_SQUARE = 6,
	STAGEMENU_TRIANGLE = 7,
	STAGEMENU_CIRCLE = 8,
	STAGEMENU_GEAR = 9,
	STAGEMENU_HEARTS = 10,
	STAGEMENU_LEAVES = 11,
	STAGEMENU_BIRTHDAY = 12,
	STAGEMENU_ANIMALS = 13,
	STAGEMENU_PLANETS = 14,
	STAGEMENU_LOLLIPOP = 15,
	STAGEMENU_PIZZA = 16,
	STAGEMENU_SUMMERTIME = 17,
	STAGEMENU_BOYSLIFE = 18,
	STAGEMENU_BACKSCHOOL = 19,
	STAGEMENU_HALLOWEEN = 20,
	STAGEMENU_CHRISTMAS = 21
}

/// <summary>
/// Button sets of the yes/no modal (see ModalController.ShowModalYesNo).
/// </summary>
public enum ModalButtonsType {
	YESNO,
	RATESHARE,
	REMOVEADSEARN,
	REMOVEADSNO,
	OKCANCEL,
	OK,
	EARNNO,
	USECANCEL
}

/// <summary>
/// What a rewarded video is watched for.
/// </summary>
public enum AdZoneType {
	continues
}

public enum LeaderBoardTypes {
	LBTYPES_TOPSCORES,
	LBTYPES_RICHEST,
	LBTYPES_TOPPLAYERS
}

/// <summary>
/// Leaderboard date filter; its int value is sent to the server as "date".
/// </summary>
public enum LeaderBoardFiltersDate {
	LeaderBoardFiltersDate_AllTimeTop_Photon = 0
}

/// <summary>
/// Leaderboard platform filter; its int value is sent to the server as "os".
/// </summary>
public enum LeaderBoardFiltersOS {
	LeaderBoardFiltersOS_All_Photon = 0
}

/// <summary>
/// Tabs of the settings / info / credits panel.
/// </summary>
public enum SettingsTabIndex {
	SETTINGS = 0,
	INFO = 1,
	CREDS = 2
}

/// <summary>
/// Called when the store's product list may have changed (see GameControllerScript.ReadInAppProducts).
/// </summary>
public delegate void ProductListUpdatedMethod();
