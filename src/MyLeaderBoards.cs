/*
 * Holds three leaderboards filled from server JSON replies. MyLeaderBoard turns a reply with
 * "count", "playerpos" and a "data" object keyed "1", "2", and so on into an array of
 * PlayerProfile. MyLeaderBoards routes each call to the board matching a LeaderBoardTypes value. A
 * null array marks an empty board, which ResultsCount reports as -1 and IsLeaderboardEmpty turns
 * into true.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Boomlagoon.JSON;
using System.Timers;

// ---------------------------------------------------------
// CLASS CONTAINING LEADERBOARD
// saves several "views" (top players, hiscore, etc)
// ---------------------------------------------------------
#region ### MyLeaderBoard + MyLeaderboards #################################
public class MyLeaderBoard {
    //BASIC PROPERTIES
    public LeaderBoardTypes LBType;
    /// <summary>
    /// Null before the first accepted reply and after EmptyThisLeaderBoard; otherwise it holds
    /// count - 1 players.
    /// </summary>
    public PlayerProfile[] playersArray;
    /// <summary>
    /// The player's position taken from "playerpos". It keeps its old value when a reply is
    /// ignored.
    /// </summary>
    public int currentPlayerPlaceInHere;

    // ---------------------------------------------------------
    // CONSTRUCTOR
    // ---------------------------------------------------------
    public MyLeaderBoard(LeaderBoardTypes lbtype) {
        LBType = lbtype;
    }
    // ---------------------------------------------------------
    public int ResultsCount() {
        // For example, 5 stored players give 4. An array of length 0 also gives -1, so
        // IsLeaderboardEmpty treats it as empty.
        if (playersArray == null)
            return -1;
        return playersArray.Length - 1;
    }

    public void EmptyThisLeaderBoard() {
        playersArray = null;
    }

    // ---------------------------------------------------------
    // METHOD TO UPDATE/POPULATE  LEADERBOARD WITH NEW DATA
    // --------------------------------------------------------
    public void UpdateThisLeaderBoard(string json) {
        // Replies not starting with '{', empty ones included, are ignored and the previous data stays.
        if (json.StartsWith("{")) {
            // convert to json
            JSONObject jr = JSONObject.Parse(json);

            // get number of records
            int count = (int)jr.GetNumber("count");
            // The JSON number is truncated to an int by the cast.
            currentPlayerPlaceInHere = (int)jr.GetNumber("playerpos");

            if (currentPlayerPlaceInHere == 0)
            {
                currentPlayerPlaceInHere = 0;
            }

            // get data
            JSONObject jd = jr.GetObject("data");

            SwirlyUtils.MyLogger(count);
            if (playersArray != null)
                playersArray = null;
            // Players are read from keys "1" to count - 1, so count 4 reads "1", "2" and "3" into
            // slots 0, 1 and 2. A count of 1 gives an empty array.
            playersArray = new PlayerProfile[count-1];

            for (int i = 1; i < count; i++) {
                // get JSON player
                JSONObject jp = jd.GetObject((i).ToString());

                // store player into the array 
                playersArray[i-1] = new PlayerProfile("lbuser", jp.GetString("userid"), jp.GetString("usr"), 
                                                                SwirlyUtils.IntParseFast(jp.GetString("scr")),
                                                                SwirlyUtils.IntParseFast(jp.GetString("gem")),
                                                                SwirlyUtils.IntParseFast(jp.GetString("ply")),
                                                                SwirlyUtils.IntParseFast(jp.GetString("tme")),
                                                                jp.GetString("os"), jp.GetString("country"));
            }
        }
    }
}


// ---------------------------------------------------------
// CLASS FOR HANDLING MULTIPLE LEADERBOARDS
// ---------------------------------------------------------
public class MyLeaderBoards {
    //LEADERBOARDS
    MyLeaderBoard LB_TopScores;
    MyLeaderBoard LB_Richest;
    MyLeaderBoard LB_TopPlayers;

    // ---------------------------------------------------------
    // CONSTRUCTOR
    // ---------------------------------------------------------
    public MyLeaderBoards(){
        LB_TopScores = new MyLeaderBoard(LeaderBoardTypes.LBTYPES_TOPSCORES);
        LB_Richest   = new MyLeaderBoard(LeaderBoardTypes.LBTYPES_RICHEST);
        LB_TopPlayers= new MyLeaderBoard(LeaderBoardTypes.LBTYPES_TOPPLAYERS);
    }
    // ---------------------------------------------------------

    public void UpdateLeaderBoard(string json, LeaderBoardTypes lbtype) {
        // An unknown type leaves every board untouched.
        switch (lbtype) {
            case LeaderBoardTypes.LBTYPES_TOPSCORES: LB_TopScores.UpdateThisLeaderBoard(json); break;
            case LeaderBoardTypes.LBTYPES_RICHEST:   LB_Richest.UpdateThisLeaderBoard(json); break;
            case LeaderBoardTypes.LBTYPES_TOPPLAYERS:LB_TopPlayers.UpdateThisLeaderBoard(json); break;
        }
    }
    
    public bool IsLeaderboardEmpty(LeaderBoardTypes lbtype) {
        switch (lbtype) {
            case LeaderBoardTypes.LBTYPES_TOPSCORES: return (LB_TopScores.ResultsCount() == -1);
            case LeaderBoardTypes.LBTYPES_RICHEST:   return (LB_Richest.ResultsCount() == -1);
            case LeaderBoardTypes.LBTYPES_TOPPLAYERS:return (LB_TopPlayers.ResultsCount() == -1);
        }
        // An unknown type is reported as empty.
        return true;
    }

    public MyLeaderBoard GetCurrentLeaderboard(LeaderBoardTypes lbtype) {
        switch (lbtype) {
            case LeaderBoardTypes.LBTYPES_TOPSCORES: return LB_TopScores;
            case LeaderBoardTypes.LBTYPES_RICHEST:   return LB_Richest;
            case LeaderBoardTypes.LBTYPES_TOPPLAYERS:return LB_TopPlayers;
        }
        // An unknown type returns null, so callers must check the result before use.
        return null;
    }

    public void EmptyAllLeaderboards(){
        LB_TopScores.EmptyThisLeaderBoard();
        LB_Richest.EmptyThisLeaderBoard();
        LB_TopPlayers.EmptyThisLeaderBoard();
    }

    public int PlayerPlaceOnLeaderboard(LeaderBoardTypes lbtype) {
        // Returns 0 for an unknown type, or for a board that has never had a reply.
        int res = 0;
        switch (lbtype) {
            case LeaderBoardTypes.LBTYPES_TOPSCORES: res = LB_TopScores.currentPlayerPlaceInHere; break;
            case LeaderBoardTypes.LBTYPES_RICHEST:   res = LB_Richest.currentPlayerPlaceInHere; break;
            case LeaderBoardTypes.LBTYPES_TOPPLAYERS:res = LB_TopPlayers.currentPlayerPlaceInHere; break;
        }
        return res;
    }

}
#endregion
