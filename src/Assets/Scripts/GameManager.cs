/*
 * Holds the current game state and broadcasts each change through one multicast callback that
 * other managers register during Awake. Entering PLAYING first asks m_ads_manager whether it
 * showed an ad, and if so the state is left unchanged.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	[SerializeField]
	GAME_STATE m_state;

	GAME_STATE_CHANGE_DELEGATE m_state_change_delegate;

	AdsManager m_ads_manager;

	private void Awake()
	{
		m_ads_manager = GameObject.FindWithTag ("Managers").GetComponent<AdsManager>();
	}

	void Start()
	{
		SetState(GAME_STATE.MAIN);
	}

	public GAME_STATE GetState()
	{
		return m_state;
	}

	public void AddStateChangeCallback(GAME_STATE_CHANGE_DELEGATE callback)
	{ 
		m_state_change_delegate += callback;
	}

	public void GameStart()
	{
		if (m_ads_manager.ShowAdsBeforeRePlay ())
			return;

		SetState(GAME_STATE.PLAYING);
	}

	public void GameRestart()
	{
		if (m_ads_manager.ShowAdsBeforeRePlay ())
			return;
		
		SetState(GAME_STATE.PLAYING);
	}

	public void GameOver()
	{
		SetState(GAME_STATE.RESULT);
	}

	public void BackToMain()
	{
		SetState (GAME_STATE.MAIN);
	}

	public void MainToStore()
	{
		SetState (GAME_STATE.STORE);
	}

	/// <summary>
	/// Callbacks fire even when the state is unchanged, and they take no arguments, so listeners
	/// read the new value back through GetState.
	/// </summary>
	void SetState(GAME_STATE state)
	{
		m_state = state;
		if (m_state_change_delegate != null)
			m_state_change_delegate();
	}
}
