/*
 * Each frame, shows only the panel for GameManager's current state (main, playing, result, store)
 * and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	[SerializeField]
	GameObject m_main_ui;
	[SerializeField]
	GameObject m_playing_ui;
	[SerializeField]
	GameObject m_result_ui;
	[SerializeField]
	GameObject m_store_ui;
	[SerializeField]
	GameObject m_status_bar_ui;

	GameManager m_game_manager;

	private void Awake()
	{
		m_game_manager = GameObject.FindWithTag ("Managers").GetComponent<GameManager>();
	}

	private void Update()
	{
		GAME_STATE gameState = m_game_manager.GetState ();
		m_main_ui.SetActive (gameState == GAME_STATE.MAIN);
		m_playing_ui.SetActive (gameState == GAME_STATE.PLAYING);
		m_result_ui.SetActive (gameState == GAME_STATE.RESULT);
		m_store_ui.SetActive (gameState == GAME_STATE.STORE);
		// The status bar stays visible in every state except PLAYING, including the store and
		// result screens.
		m_status_bar_ui.SetActive (gameState != GAME_STATE.PLAYING);
	}
}
