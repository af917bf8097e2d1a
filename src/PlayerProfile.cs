// ---------------------------------------------------------
// CLASS FOR HANDLING USER PROFILE DATA
// ---------------------------------------------------------
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Boomlagoon.JSON;

/// <summary>
/// Profile fields are stored in ObscuredTypes wrappers and are assigned from plain values through
/// implicit conversion.
/// </summary>
public class PlayerProfile
{
	public ObscuredString login;
	public ObscuredString password;
    public ObscuredInt highscore;
    public ObscuredInt gems;
    public ObscuredInt gamesPlayed;
    public ObscuredInt playTime;
    public ObscuredString userName;
    public ObscuredString os;
    public ObscuredBool isLoggedIn;
    public ObscuredString country;

    //constructor
    public PlayerProfile(string playerType, string logname = "", string usr = "", int scoreNum = 0, int gemsNum = 0, int gamesNum = 0,
         int timeNum = 0, string osType = "", string cntry = "")
    {
        // These defaults are set before either branch, so a local profile also starts logged out.
        login = "?";
        isLoggedIn = false;

        // A "local" profile is filled only from Settings, and every other argument is ignored.
        if (playerType == "local")
        {
            UpdateLocalProfile();
            return;
        }
        login = logname;
        highscore = scoreNum;
        gems = gemsNum;
        gamesPlayed = gamesNum;
        playTime = timeNum;

        // An empty display name falls back to the login.
        if (usr == "")
            usr = logname;
        userName = usr;

        // Codes map to platform names; any unknown or empty code becomes "android".
        switch (osType)
        {
            case "and": os = "android"; break;
            case "ios": os = "ios"; break;
            case "win": os = "windows"; break;
            default: os = "android"; break;
        }

        country = cntry;
    }

    public void UpdateLocalProfile()
    {
		login = Settings.userAccountLogin;
		password = Settings.userAccountPassword;
        highscore = Settings.highScoreValue;
        gems = Settings.gemsValue;
        gamesPlayed = Settings.gamesPlayedValue;
        // The value is cast to float and then to int, which drops the fractional part; for
        // example, 125.9 becomes 125.
        playTime = (int)(float)Settings.timePlayed;
        os = SwirlyUtils.getUserPlatform();
        // Country is cleared for the local player, and isLoggedIn is left as it was.
        country = "";
    }
}
