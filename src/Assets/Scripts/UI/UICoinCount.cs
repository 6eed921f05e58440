/*
 * Shows the coin count as "x N". Outside play any data change rewrites it; during play only
 * coin-added events do, popping the text to 3x scale and back and playing an optional sound. Start
 * shows the first value after Awake registers both callbacks.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UICoinCount : MonoBehaviour
{
	void Awake()
	{
		m_text = GetComponent<Text>();
		m_data_manager = GameObject.FindWithTag("Managers").GetComponent<DataManager>();
		m_data_manager.AddDataChangedCallback(OnDataChanged);
		m_game_manager = GameObject.FindWithTag("Managers").GetComponent<GameManager>();
		// m_view_manager comes from the inspector, so it must be assigned or this call throws.
		m_view_manager.AddViewCoinAddedCallback (OnCoinAdded);
		m_audio_coin_added = GetComponent<AudioSource>();
	}

	void Start()
	{
		OnDataChanged();
	}

    void OnDataChanged()
	{
		if( m_game_manager.GetState() != GAME_STATE.PLAYING )
		{
			// 表示を書き換える。
            m_text.text = "x " + m_data_manager.GetCoinCount().ToString();
		}
	}

	void OnCoinAdded()
	{
		if( m_seq != null )
		{
			// Killing the running pop lets each coin restart it from scale 1.
			m_seq.Kill();
			m_seq = null;
		}

        m_text.text = "x " + m_data_manager.GetCoinCount().ToString();
		transform.localScale = new Vector3( 1f, 1f, 1f );

		m_seq = DOTween.Sequence();
		m_seq.Append( transform.DOScale( 3f, 0.3f ) );
		m_seq.Append( transform.DOScale( 1f, 0.2f ) );
		m_seq.OnKill( OnKillCallback );

		if( m_audio_coin_added != null )
		{
			m_audio_coin_added.Play();
		}
	}

	void OnKillCallback()
	{
		m_seq = null;
	}

	Text m_text;

	[SerializeField]
	ViewManager m_view_manager;
	DataManager m_data_manager;
	GameManager m_game_manager;

	Sequence m_seq;

	AudioSource m_audio_coin_added;
} // class UICoinCount
