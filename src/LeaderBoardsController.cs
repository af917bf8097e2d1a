// Leaderboards panel: slides in and out, loads the three boards from the game server and lists them.
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LeaderBoardsController : MonoBehaviour {

	public GameControllerScript gameController;

	public GameObject FiltersPanel;
	public GameObject LoginRegisterPanel;

	// One text per board for its rows, and one for the player's place on each board.
	public Text TopScoresText, RichestText, TopPlayersText;
	public Text PlayerPlaceText;

	MyLeaderBoards leaderBoards = new MyLeaderBoards();

	bool isLeaderBoardsVisibleVal = false;

	public bool isLeaderBoardsVisible {
		get { return isLeaderBoardsVisibleVal; }
		set {
			isLeaderBoardsVisibleVal = value;
			// Showing always pauses; hiding pauses only while another panel still asks for it.
			if (!value)
				gameController.isGamePaused = gameController.isAnyPausingPaused();
			else
				gameController.isGamePaused = true;
		}
	}

	public void showLeaderBoards()
	{
		// Calling this while open closes the panel instead.
		if (!isLeaderBoardsVisible) {
			SwirlyUtils.RecordAnalyticsScreen("MENU: LEADERBOARDS");

			FiltersPanel.SetActive(false);
			LoginRegisterPanel.SetActive(false);
			gameObject.SetActive(true);

			((RectTransform)gameObject.transform).DOAnchorPos(new Vector2(0f, -700f), 0.5f).From().SetEase(Ease.OutBack);

			gameController.playAudio("game", "menu_open", 1f);
			gameController.isContinuePaused = true;
			isLeaderBoardsVisible = true;

			StartCoroutine(loadLeaderBoards());
		} else {
			hideLeaderBoards();
		}
	}

	public void hideLeaderBoards(bool playSound = true)
	{
		if (isLeaderBoardsVisible) {
			((RectTransform)gameObject.transform).DOAnchorPos(new Vector2(0f, -1100f), 0.3f).OnComplete(deactivateLeaderBoards);

			if (playSound)
				gameController.playAudio("game", "menu_close", 1f);
		}
	}

	void deactivateLeaderBoards()
	{
		// Clearing visibility only after the slide-out is what unpauses the game.
		gameController.isContinuePaused = false;
		isLeaderBoardsVisible = false;

		FiltersPanel.SetActive(false);
		LoginRegisterPanel.SetActive(false);
		// Back to rest, so the next From() slide-in ends in the right place.
		((RectTransform)gameObject.transform).anchoredPosition = new Vector2(0f, 0f);
		gameObject.SetActive(false);
	}

	public void OnFiltersButton()
	{
		gameController.playAudio("game", "menuitem_selected", 1f);
		FiltersPanel.SetActive(!FiltersPanel.activeSelf);
	}

	public void OnLoginBtnClick()
	{
		gameController.playAudio("game", "menuitem_selected", 1f);
		LoginRegisterPanel.SetActive(!LoginRegisterPanel.activeSelf);
	}

	/// <summary>
	/// Asks the server for each board with the saved filters and the local player's login, then
	/// shows them. A board whose request fails stays empty.
	/// </summary>
	IEnumerator loadLeaderBoards()
	{
		LeaderBoardTypes[] boards = { LeaderBoardTypes.LBTYPES_TOPSCORES, LeaderBoardTypes.LBTYPES_RICHEST, LeaderBoardTypes.LBTYPES_TOPPLAYERS };
		string[] boardNames = { "topscores", "richest", "topplayers" };
		PlayerProfile localPlayer = new PlayerProfile("local");

		leaderBoards.EmptyAllLeaderboards();
		showBoards();

		for (int i = 0; i < boards.Length; i++) {
			string url = string.Format("https://www.gamestudio.example/leaderboards/mobile.php?type={0}&date={1}&os={2}&userid={3}",
				boardNames[i], (int)Settings.LBFiltersDate, (int)Settings.LBFiltersOS, Uri.EscapeDataString(localPlayer.login));
			SwirlyUtils.MyLogger("leaderboard url: " + url);

			WWW www = new WWW(url);
			yield return www;

			if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text)) {
				SwirlyUtils.MyLogger("leaderboard error: " + www.error);
			} else {
				leaderBoards.UpdateLeaderBoard(www.text, boards[i]);
			}
		}

		showBoards();
	}

	void showBoards()
	{
		TopScoresText.text = boardRows(LeaderBoardTypes.LBTYPES_TOPSCORES);
		RichestText.text = boardRows(LeaderBoardTypes.LBTYPES_RICHEST);
		TopPlayersText.text = boardRows(LeaderBoardTypes.LBTYPES_TOPPLAYERS);

		PlayerPlaceText.text = string.Format("{0} / {1} / {2}",
			placeText(LeaderBoardTypes.LBTYPES_TOPSCORES),
			placeText(LeaderBoardTypes.LBTYPES_RICHEST),
			placeText(LeaderBoardTypes.LBTYPES_TOPPLAYERS));
	}

	/// <summary>
	/// One line per player: place, name and the board's value (score, gems or games played).
	/// </summary>
	string boardRows(LeaderBoardTypes lbtype)
	{
		if (leaderBoards.IsLeaderboardEmpty(lbtype))
			return "-";

		PlayerProfile[] players = leaderBoards.GetCurrentLeaderboard(lbtype).playersArray;
		StringBuilder rows = new StringBuilder();
		for (int i = 0; i < players.Length; i++) {
			int value = players[i].highscore;
			if (lbtype == LeaderBoardTypes.LBTYPES_RICHEST)
				value = players[i].gems;
			else if (lbtype == LeaderBoardTypes.LBTYPES_TOPPLAYERS)
				value = players[i].gamesPlayed;

			if (i > 0)
				rows.Append("\n");
			rows.Append(string.Format("{0}. {1} {2}", i + 1, (string)players[i].userName, value));
		}
		return rows.ToString();
	}

	string placeText(LeaderBoardTypes lbtype)
	{
		int place = leaderBoards.PlayerPlaceOnLeaderboard(lbtype);
		return place > 0 ? "#" + place : "-";
	}
}
