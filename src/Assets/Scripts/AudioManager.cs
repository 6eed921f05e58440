/*
 * Plays the intro music at start, then switches the playing and result music on each state change
 * that GameManager reports through the callback registered in Awake.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	[SerializeField]
	AudioSource m_audio_intro;
	[SerializeField]
	AudioSource m_audio_playing;
	[SerializeField]
	AudioSource m_audio_result;

	GameManager m_game_manager;

	private void Awake()
	{
		m_game_manager = GameObject.FindWithTag ("Managers").GetComponent<GameManager>();
		m_game_manager.AddStateChangeCallback (OnGameStateChange);
	}

	private void Start()
	{
		m_audio_intro.Play ();
	}

	void OnGameStateChange()
	{
		SetStateAudio (GAME_STATE.PLAYING, m_audio_playing);
		SetStateAudio (GAME_STATE.RESULT, m_audio_result);
	}

	void SetStateAudio(GAME_STATE state, AudioSource audio)
	{
		// On each callback the clip for the matching state is played from the start, and the other
		// clip is stopped only if it is playing.
		if (m_game_manager.GetState () == state)
		{
			audio.Play ();
		}
		else
		{
			if (audio.isPlaying)
			{
				audio.Stop ();
			}
		}
	}

	private void Update()
	{
		
	}
}
