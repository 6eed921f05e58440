/*
 * Signs the local player in when the component starts, then loads the leaderboard and keeps that
 * player's highest score from it. A successful report overwrites the kept value.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterManager : MonoBehaviour
{
	const string LEADERBOARD_ID = "ppap_score";

	long m_leaderboard_score;

	void Start ()
	{
		Social.localUser.Authenticate (OnAuthenticated);
	}

	void OnAuthenticated (bool success)
	{
		if (success)
			Social.LoadScores (LEADERBOARD_ID, OnScoresLoaded);
	}

	void OnScoresLoaded (IScore[] scores)
	{
		foreach (IScore score in scores)
		{
			if (score.userID == Social.localUser.id && score.value > m_leaderboard_score)
				m_leaderboard_score = score.value;
		}
	}

	public int GetLeaderboardScore ()
	{
		return (int)m_leaderboard_score;
	}

	public void SubmitMaxScore (int score)
	{
		Social.ReportScore (score, LEADERBOARD_ID, success => {
			if (success)
				m_leaderboard_score = score;
		});
	}

	public void ShowGameCenter ()
	{
		Social.ShowLeaderboardUI ();
	}
}
