/*
 * Main menu panel holding inspector references to its buttons, friend and all-time score labels
 * and leaderboard labels, with share handling inherited from InteractivePanel_BaseShareButton.
 */
using UnityEngine;

public class InteractiveMenu : InteractivePanel_BaseShareButton {
	public GameObject howToPlayButton;
	public UILabel friendScoreOne;
	public UILabel friendScoreTwo;
	public UILabel friendScoreThree;
	public UILabel allTimeScoreOne;
	public UILabel allTimeScoreTwo;
	public UILabel allTimeScoreThree;
	public UILabel allTimeScoreMaxRange;
	public GameObject settingsButton;
	public GameObject playButton;
	public GameObject missionsButton;
	public GameObject upgradesButton;
	public GameObject iapButton;
	public GameObject moreGamesButton;
	public GameObject leaderboardLabels;
}
