/*
 * Keeps the player's saved progress (best score, coin total and per-pen lock state) in memory and
 * mirrors it to a JSON file under the persistent data path. Awake loads that file if it exists;
 * otherwise it writes the inspector-set defaults out as the first save. Each change saves the
 * whole record, then fires the registered data-changed callbacks. The changes are a coin gain, a
 * pen unlock, or the end-of-round score check when the game enters RESULT. Pen sprites live only
 * in the inspector list and are never written to the file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

[Serializable]
public class PlayerData
{
	public int ppap_score;
	public int coins_count;
	/// <summary>
	/// Entries are matched by pen_index, not by list position; GetRandomPenDataIndex, however,
	/// hands out list positions.
	/// </summary>
	public List<PenData> pen_datas;
}

[Serializable]
public class PenData
{
	public int pen_index;
	public int pen_cost;
	public bool is_lock;
}

[Serializable]
public class PenSpriteData
{
	public int pen_index;
	public Sprite pen_sprite_01;
	public Sprite pen_sprite_02;
}

public class DataManager : MonoBehaviour
{
	[SerializeField]
	PlayerData m_player_data;

	[SerializeField]
	List<PenSpriteData> m_pen_sprites;

	public static int PEN_COUNT = 10;

	DATA_CHANGED_DELEGATE m_data_changed_delegate;

	GameManager m_game_manager;
	PPAPManager m_ppap_manager;
	GameCenterManager m_game_center_manager;

	private void Awake()
	{
		m_game_manager = GameObject.FindWithTag("Managers").GetComponent<GameManager>();
		m_game_manager.AddStateChangeCallback(OnGameStateChange);
		m_ppap_manager = GameObject.FindWithTag("Managers").GetComponent<PPAPManager>();
		m_game_center_manager = GameObject.FindWithTag("Managers").GetComponent<GameCenterManager>();

		// The same path string is rebuilt in SaveToFile and LoadFromFile, so all three must change
		// together.
		string path = Application.persistentDataPath + "/player_data.dat";
		if (File.Exists(path))
		{
			LoadFromFile();
		}
		else
		{
			// No file yet: the inspector defaults become the first save.
			SaveToFile();
		}
	}

	/// <summary>
	/// Runs on every state change but acts only on RESULT. The stored best keeps the maximum
	/// (stored 12, round 9 keeps 12), yet the file is saved and callbacks fire either way.
	/// </summary>
	void OnGameStateChange()
	{
		if (m_game_manager.GetState() == GAME_STATE.RESULT)
		{
			int ppapScore = m_ppap_manager.GetPPAPScore();
			if (ppapScore > m_player_data.ppap_score)
			{
				m_player_data.ppap_score = ppapScore;
			}
			SaveToFile();

			if (m_data_changed_delegate != null)
				m_data_changed_delegate();

			// Submits only when the stored best exceeds what m_game_center_manager reports, so 12
			// against a board value of 12 sends nothing.
			if (m_game_center_manager.GetLeaderboardScore() < m_player_data.ppap_score)
			{
				m_game_center_manager.SubmitMaxScore(m_player_data.ppap_score);
			}
		}
	}

	public PenData GetPenData(int penIndex)
	{
		foreach (PenData data in m_player_data.pen_datas)
		{
			if (data.pen_index == penIndex)
			{
				return data;
			}
		}
		Debug.Log("GetPenData Error : index " + penIndex);
		return null;
	}

	public PenSpriteData GetPenSprite(int penIndex)
	{
		foreach (PenSpriteData data in m_pen_sprites)
		{
			if (data.pen_index == penIndex)
			{
				return data;
			}
		}
		Debug.Log("GetPenSprite Error : index " + penIndex);
		return null;
	}

	public void UnlockPen(int penIndex)
	{
		PenData penData = GetPenData(penIndex);
		// Both checks return silently without saving or notifying. For example, 30 coins against a
		// cost of 50 stops here, as does a pen that is already unlocked.
		if (m_player_data.coins_count < penData.pen_cost) return;
		if (!penData.is_lock) return;

		m_player_data.coins_count -= penData.pen_cost;
		penData.is_lock = false;

		SaveToFile ();

		if (m_data_changed_delegate != null) 
			m_data_changed_delegate();		
	}

	public void AddDataChangedCallback(DATA_CHANGED_DELEGATE callback)
	{
		m_data_changed_delegate += callback;
	}

	public void AddCoinCount(int coin)
	{
		m_player_data.coins_count += coin;

		SaveToFile ();

		if (m_data_changed_delegate != null)
			m_data_changed_delegate ();
	}

	public int GetCoinCount()
	{
		return m_player_data.coins_count;
	}

	public int GetPPAPScore()
	{
		return m_player_data.ppap_score;
	}

	void SaveToFile()
	{
		File.WriteAllText (Application.persistentDataPath + "/player_data.dat", JsonUtility.ToJson (m_player_data));
	}

	void LoadFromFile()
	{
		string json = File.ReadAllText (Application.persistentDataPath + "/player_data.dat");
		// Only ArgumentException from the parser is caught, and then the in-memory defaults
		// overwrite the unreadable file; a null parse result keeps the current data and writes
		// nothing.
		try
		{
			PlayerData data = JsonUtility.FromJson<PlayerData>(json);
			if (data != null)
				m_player_data = data;
		}
		catch (ArgumentException)
		{
			SaveToFile ();
		}
	}

	/// <summary>
	/// Collects the list positions of unlocked pens and picks one uniformly; the int overload of
	/// Random.Range excludes its upper bound, so positions 0..Count-1 are all reachable.
	/// </summary>
	public int GetRandomPenDataIndex()
	{
		List<int> availablePenDatas = new List<int> ();
		for (int i = 0; i < m_player_data.pen_datas.Count; ++i)
		{
			if (!m_player_data.pen_datas[i].is_lock)
			{
				availablePenDatas.Add(i);
			}
		}

		return availablePenDatas[UnityEngine.Random.Range(0, availablePenDatas.Count)];
	}
}
