/*
 * Runs a 7x5 play grid and records every change to it as a command object, so changes can be
 * stepped forward or undone. While the game is PLAYING and the tutorial is off, PPAPManager.Update
 * updates cells from the last row back to row 0. If nothing changed and every unit is idle with
 * none active, it requests a spawn at row 0, column 2, or ends the game if that cell is taken. The
 * spawning cell moves the pending unit in, activates it and rolls a new pending unit. Each command
 * runs as soon as PPAPCommands.AddCommand appends it and then stays in that list for StepPlay and
 * StepBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One grid cell holding at most one unit; setting need_spawn makes its next Update pull in the
/// pending unit.
/// </summary>
public class GridData
{
	public int row, col;

	UnitData m_unit_data;

	public bool need_spawn;

	PPAPManager m_ppap_manager;

	public GridData(int r, int c)
	{
		m_ppap_manager = GameObject.FindWithTag ("Managers").GetComponent<PPAPManager>();
		row = r;
		col = c;
	}

	public UnitData GetUnit()
	{
		return m_unit_data;
	}

	public void Clear()
	{
		m_unit_data = null;
	}

	/// <summary>
	/// Returns true when something happened: a spawn, or whatever the unit's own Update reports. On
	/// an occupied cell a spawn request logs and returns false. need_spawn stays set, so the cell
	/// tries again on the next frame.
	/// </summary>
	public bool Update(float time)
	{
		if (need_spawn)
		{
			if (m_unit_data != null)
			{
				Debug.Log ("GridData Error : need spawn but unit not null !");
				return false;
			}
			SpawnNewUnit ();
			need_spawn = false;
			return true;
		}

		if (m_unit_data != null)
		{
			return m_unit_data.Update (time);
		}
		return false;
	}

	public void SetUnitData(UnitData unit)
	{
		m_unit_data = unit;
	}

	/// <summary>
	/// The order matters. The pending unit must exist for the move from (-1,-1) to bring it in, and
	/// the active command then finds it in this cell. The move also empties the pending slot, which
	/// lets CreateWillSpawnUnit run instead of logging and returning.
	/// </summary>
	void SpawnNewUnit()
	{ 
		m_unit_data = m_ppap_manager.GetWillSpawnUnitData ();
		m_ppap_manager.GetCommands ().AddCommand (new PPAPCommandMove (m_unit_data.GetUnitID(), -1, -1, row, col));
		m_ppap_manager.GetCommands ().AddCommand (new PPAPCommandActive (m_unit_data.GetUnitID(), m_unit_data.GetUnitType(), row, col, true));
		m_ppap_manager.CreateWillSpawnUnit ();
	}
}

/// <summary>
/// Ordered log of commands plus one callback that receives each command with true after Do or false
/// after Undo.
/// </summary>
public class PPAPCommands
{
	COMMAND_DO_DELEGATE m_command_do_delegate;

	List<PPAPCommand> m_cmds = new List<PPAPCommand>();

	public void Reset()
	{
		m_cmds.Clear ();
	}

	/// <summary>
	/// Runs every command not yet done, in list order, notifying for each.
	/// </summary>
	public void ProcessCMDs()
	{
		foreach (PPAPCommand cmd in m_cmds)
		{
			if (!cmd.IsDone ())
			{
				cmd.Do ();
				if (m_command_do_delegate != null)
					m_command_do_delegate(cmd, true);
			}
		}
	}

	/// <summary>
	/// Runs only the earliest undone command; when all are done it does nothing.
	/// </summary>
	public void StepPlay()
	{
		for (int i = 0; i < m_cmds.Count; ++i)
		{
			if (!m_cmds[i].IsDone ())
			{
				m_cmds [i].Do ();
				if (m_command_do_delegate != null)
					m_command_do_delegate(m_cmds[i], true);
				break;
			}
		}
	}

	/// <summary>
	/// Scans from the end and undoes only the latest done command, so repeated calls walk the log
	/// backwards one entry at a time.
	/// </summary>
	public void StepBack()
	{
		for (int i = m_cmds.Count - 1; i >= 0; --i)
		{
			if (m_cmds[i].IsDone ())
			{
				m_cmds [i].Undo ();
				if (m_command_do_delegate != null)
					m_command_do_delegate(m_cmds[i], false);
				break;
			}
		}
	}

	/// <summary>
	/// The command runs at once, so its effect is already applied when AddCommand returns.
	/// </summary>
	public void AddCommand(PPAPCommand cmd)
	{
		m_cmds.Add (cmd);
		cmd.Do ();
		if (m_command_do_delegate != null)
			m_command_do_delegate(cmd, true);
	}

	/// <summary>
	/// Returns the live list itself, so changes by the caller affect the log.
	/// </summary>
	public List<PPAPCommand> GetCMDs()
	{
		return m_cmds;
	}

	public void AddCommandDoCallback(COMMAND_DO_DELEGATE callback)
	{
		m_command_do_delegate += callback;
	}
}

public class PPAPManager : MonoBehaviour
{
	public const int GRID_ROW = 7;
	public const int GRID_COL = 5;

	/// <summary>
	/// Indexed [row, col]; spawning targets row 0, and UpdateGrids visits row GRID_ROW-1 first.
	/// </summary>
	GridData[,] m_grid_datas = new GridData[GRID_ROW, GRID_COL];

	GameManager m_game_manager;
	DataManager m_data_manager;

	UnitData m_will_spawn_unit;

	PPAPCommands m_commands = new PPAPCommands();
	/// <summary>
	/// Score of the current round; ClearAll zeroes it, and DataManager reads it when the result
	/// state begins.
	/// </summary>
	int m_ppap_score;

	/// <summary>
	/// Ever-increasing counter behind GetUnitID; ClearAll does not reset it, so IDs keep rising
	/// across rounds.
	/// </summary>
	int m_ppap_unit_id;

	PPAP_DATA_RESET_DELEGATE m_data_reset_delegate;
	PPAP_HINT_RESET_DELEGATE m_hint_reset_delegate;
	PPAP_COIN_ADDED_DELEGATE m_coin_added_delegate;

	bool m_need_show_tutorial;

	private void Awake()
	{
		m_game_manager = GameObject.FindWithTag ("Managers").GetComponent<GameManager>();
		m_data_manager = GameObject.FindWithTag ("Managers").GetComponent<DataManager>();
		for (int row = 0; row < GRID_ROW; ++row)
		{
			for (int col = 0; col < GRID_COL; ++col)
			{
				m_grid_datas [row, col] = new GridData (row, col);
			}
		}
		m_game_manager.AddStateChangeCallback (OnGameStateChange);

		// A missing key counts as 1, so the tutorial shows by default and Update stays idle until
		// SetNeedShowTutorial(false).
		m_need_show_tutorial = PlayerPrefs.GetInt ("show tutorial", 1) == 1;
	}

	/// <summary>
	/// Entering PLAYING wipes the board and rolls the first pending unit, while MAIN only wipes;
	/// ClearAll must come first because CreateWillSpawnUnit refuses to run while a pending unit
	/// exists.
	/// </summary>
	void OnGameStateChange()
	{
		if (m_game_manager.GetState () == GAME_STATE.PLAYING)
		{
			ClearAll ();
			CreateWillSpawnUnit ();
		}
		else if (m_game_manager.GetState () == GAME_STATE.MAIN)
		{
			ClearAll ();
		}
	}

	/// <summary>
	/// The reset callbacks fire after the cells, command log, pending unit and score are all
	/// cleared, so listeners see an empty round.
	/// </summary>
	void ClearAll()
	{
		ClearAllGrids ();
		m_commands.Reset ();
		m_will_spawn_unit = null;
		m_ppap_score = 0;
	
		if (m_data_reset_delegate != null)
			m_data_reset_delegate();
	}

	void Start()
	{
		
	}

	/// <summary>
	/// Hint-reset callbacks fire on any frame where a cell reported a change. Otherwise, once every
	/// unit is idle, nothing happens while an active unit remains. With none active, a spawn is
	/// requested, and a blocked spawn cell ends the game.
	/// </summary>
	private void Update()
	{
		if (m_game_manager.GetState () != GAME_STATE.PLAYING) return;
		if (m_need_show_tutorial) return;

		if (UpdateGrids ())
		{
			if (m_hint_reset_delegate != null)
				m_hint_reset_delegate ();
		}
		else
		{
			if (IsAllUnitsIdle ())
			{
				if (HasActiveUnits ())
				{

				}
				else
				{
					//new unit
					if (!TryAddNewUnit ())
					{
						//no new unit
						m_game_manager.GameOver();
					}
				}
			}
		}
	}

	public PPAPCommands GetCommands()
	{
		return m_commands;
	}

	public void SetWillSpawnUnit(UnitData unit)
	{
		m_will_spawn_unit = unit;
	}

	/// <summary>
	/// Refuses while a pending unit exists, so callers must empty the slot first.
	/// </summary>
	public void CreateWillSpawnUnit()
	{
		if (m_will_spawn_unit != null)
		{
			Debug.Log ("CreateWillSpawnUnit Error : not null");
			return;
		}
		//random type
		int rndType = 0;
		// Ten equal outcomes: values 0..8 (9 in 10) give a type from 0..2, and 9 gives 3 or 4,
		// since the int Random.Range excludes its max.
		int rnd = UnityEngine.Random.Range (0, 10);
		if (rnd < 9)
		{
			rndType = UnityEngine.Random.Range (0, 3);
		}
		else
		{
			rndType = UnityEngine.Random.Range (3, 5);
		}

		//random coin
		bool hasCoin = false;
		// Only APPLE or PINEAPPLE can carry a coin, with Range(0,4)==0 giving a 1-in-4 chance.
		if (rndType == (int)UNIT_TYPE.APPLE || rndType == (int)UNIT_TYPE.PINEAPPLE)
		{
			hasCoin = UnityEngine.Random.Range (0, 4) == 0;
		}

		//rand 2 pen
		int rndPen0 = m_data_manager.GetRandomPenDataIndex ();
		// The two draws are independent, so both can be the same position.
		int rndPen1 = m_data_manager.GetRandomPenDataIndex ();

		// (-1,-1) targets the pending slot instead of a cell; going through a NEW command puts the
		// creation into the log so it can be undone.
		m_commands.AddCommand(new PPAPCommandNew (GetUnitID(), (UNIT_TYPE)rndType, -1, -1, hasCoin, rndPen0, rndPen1));
	}

	/// <summary>
	/// Anything outside 0..6 by 0..4 returns null, e.g. row 7 or col -1, including the (-1,-1)
	/// pending marker.
	/// </summary>
	public GridData GetGridData(int row, int col)
	{
		if (row < 0 || row >= GRID_ROW || col < 0 || col >= GRID_COL)
		{
			return null;
		}
		return m_grid_datas[row, col];
	}

	public UnitData GetWillSpawnUnitData()
	{
		return m_will_spawn_unit;
	}

	/// <summary>
	/// Forwards the chosen column to the first active unit found; with no active unit the input is
	/// dropped.
	/// </summary>
	public void SetInputTargetCol(int col)
	{
		UnitData unit = GetActiveUnit ();
		if (unit != null)
		{
			unit.SetMoveBottom (col);
		}
	}

	public void AddPPAPScore(int score)
	{ 
		m_ppap_score += score;
	}

	public int GetPPAPScore()
	{
		return m_ppap_score;
	}

	public void AddCoinCount(int coin, int fromRow, int fromCol)
	{
		m_data_manager.AddCoinCount (coin);
		if (m_coin_added_delegate != null)
			m_coin_added_delegate (fromRow, fromCol);
	}

	/// <summary>
	/// Returns the counter's current value and then advances it: successive calls give 0, 1, 2.
	/// </summary>
	public int GetUnitID()
	{
		int unitID = m_ppap_unit_id;
		m_ppap_unit_id++;
		return unitID;
	}

	public void AddDataResetCallback(PPAP_DATA_RESET_DELEGATE callback)
	{
		m_data_reset_delegate += callback;
	}

	public void AddHintResetCallback(PPAP_HINT_RESET_DELEGATE callback)
	{ 
		m_hint_reset_delegate += callback;
	}

	public void AddCoinAddedCallback(PPAP_COIN_ADDED_DELEGATE callback)
	{
		m_coin_added_delegate += callback;
	}

	/// <summary>
	/// Rebuilds grids on every call; with no active unit the list stays empty and unit_type keeps
	/// whatever the caller passed in. A column is hinted only when the unit's GetBottomRow gives a
	/// row other than -1. Every hint copies the unit's coin flag and pen indexes.
	/// </summary>
	public void GetHintGrids(ref HINT_DATA hintData)
	{
		hintData.grids = new List<HINT_GRID> ();
		UnitData unit = GetActiveUnit ();
		if (unit != null)
		{
			hintData.unit_type = unit.GetUnitType ();
			for (int col = 0; col < GRID_COL; ++col)
			{
				int row = unit.GetBottomRow (col);
				if (row != -1)
				{
					HINT_GRID hintGrid = new HINT_GRID ();
					hintGrid.loc.row = row;
					hintGrid.loc.col = col;
					hintGrid.can_combine = unit.GridCanCombine (row, col);
					hintGrid.has_coin = unit.HasCoin ();
					hintGrid.pen_index_0 = unit.GetPenIndex0 ();
					hintGrid.pen_index_1 = unit.GetPenIndex1 ();
					hintData.grids.Add (hintGrid);
				}
			}
		}
	}

	public bool IsNeedShowTutorial()
	{
		return m_need_show_tutorial;
	}

	/// <summary>
	/// Writes 1 or 0 to the same PlayerPrefs key that Awake reads.
	/// </summary>
	public void SetNeedShowTutorial(bool need)
	{
		m_need_show_tutorial = need;
		PlayerPrefs.SetInt ("show tutorial", m_need_show_tutorial ? 1 : 0);
	}

	void ClearAllGrids()
	{
		for (int row = 0; row < GRID_ROW; ++row)
		{
			for (int col = 0; col < GRID_COL; ++col)
			{
				m_grid_datas [row, col].Clear ();
			}
		}
	}

	/// <summary>
	/// Spawning always uses row 0, column 2. The unit actually arrives on the next UpdateGrids,
	/// through need_spawn. An occupied cell there returns false, which Update turns into game over.
	/// </summary>
	bool TryAddNewUnit()
	{
		if (m_grid_datas [0, 2].GetUnit () == null)
		{
			m_grid_datas [0, 2].need_spawn = true;
			return true;
		}
		return false;
	}

	bool HasActiveUnits()
	{
		for (int row = 0; row < GRID_ROW; ++row)
		{
			for (int col = 0; col < GRID_COL; ++col)
			{
				UnitData unit = m_grid_datas [row, col].GetUnit ();
				if (unit != null)
				{
					if (unit.IsActive ())
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	bool IsAllUnitsIdle()
	{
		for (int row = 0; row < GRID_ROW; ++row)
		{
			for (int col = 0; col < GRID_COL; ++col)
			{
				UnitData unit = m_grid_datas [row, col].GetUnit ();
				if (unit != null)
				{
					if (unit.GetUnitState () != UNIT_STATE.IDLE)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the first active unit found, scanning row 0 first, column by column; null when none
	/// is active.
	/// </summary>
	UnitData GetActiveUnit()
	{
		for (int row = 0; row < GRID_ROW; ++row)
		{
			for (int col = 0; col < GRID_COL; ++col)
			{
				UnitData unit = m_grid_datas [row, col].GetUnit ();
				if (unit != null)
				{
					if (unit.IsActive ())
					{
						return unit;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Every unit's already-update flag is cleared before any cell updates, so during the second
	/// pass the flag reflects only this frame.
	/// </summary>
	bool UpdateGrids()
	{
		for (int row = GRID_ROW - 1; row >= 0; --row)
		{
			for (int col = 0; col < GRID_COL; ++col)
			{
				UnitData unitData = m_grid_datas [row, col].GetUnit ();
				if (unitData != null)
				{
					unitData.SetAlreadyUpdate (false);
				}
			}
		}

		bool needUpdateGrid = false;
		for (int row = GRID_ROW - 1; row >= 0; --row)
		{
			for (int col = 0; col < GRID_COL; ++col)
			{
				// The Update call is placed before ||, so every cell still updates after one has
				// returned true.
				needUpdateGrid = m_grid_datas [row, col].Update (Time.deltaTime) || needUpdateGrid;
			}
		}
		return needUpdateGrid;
	}
}

/// <summary>
/// Base log entry whose Do and Undo wrap the subclass hooks and track m_is_done, which PPAPCommands
/// uses to choose what to run or revert; the default hooks do nothing.
/// </summary>
public class PPAPCommand
{
	public PPAP_CMD_TYPE cmd_type;
	bool m_is_done;

	public bool IsDone()
	{
		return m_is_done;
	}

	/// <summary>
	/// m_is_done is set only after DoCMD returns, so an exception inside it leaves the command
	/// counted as not done.
	/// </summary>
	public void Do()
	{
		DoCMD ();
		m_is_done = true;
	}

	public void Undo()
	{
		UndoCMD ();
		m_is_done = false;
	}

	public virtual string GetInfo()
	{
		return string.Empty;
	}

	protected virtual void DoCMD()
	{ 
		
	}

	protected virtual void UndoCMD()
	{ 

	}
}

public class PPAPCommandNew : PPAPCommand
{
	public int new_unit_id;
	public UNIT_TYPE new_unit_type;

	public int new_row;
	public int new_col;

	public bool new_has_coin;

	public int new_pen_index_0;
	public int new_pen_index_1;

	PPAPManager m_ppap_manager;

	public PPAPCommandNew(int unitID, UNIT_TYPE type, int row, int col, bool hasCoin, int penIndex0, int penIndex1)
	{
		cmd_type = PPAP_CMD_TYPE.NEW;
		new_unit_id = unitID;
		new_unit_type = type;
		new_row = row;
		new_col = col;
		new_has_coin = hasCoin;
		new_pen_index_0 = penIndex0;
		new_pen_index_1 = penIndex1;

		m_ppap_manager = GameObject.FindWithTag ("Managers").GetComponent<PPAPManager>();
	}

	public override string GetInfo()
	{
		return "[NEW]:(" + new_row + "," + new_col + ")";
	}

	/// <summary>
	/// (-1,-1) places the unit in the pending slot; otherwise the unit and the cell are linked both
	/// ways.
	/// </summary>
	protected override void DoCMD()
	{ 
		//create new unit
		UnitData unit = new UnitData (new_unit_id, new_unit_type, new_has_coin, new_pen_index_0, new_pen_index_1);
		if (new_row == -1 && new_col == -1)
		{
			m_ppap_manager.SetWillSpawnUnit (unit);
		}
		else
		{
			GridData grid = m_ppap_manager.GetGridData (new_row, new_col);
			unit.SetGrid (grid);
			grid.SetUnitData (unit);
		}
	}

	/// <summary>
	/// Mirrors Do: empties the pending slot, or releases the unit in the cell and empties the cell.
	/// </summary>
	protected override void UndoCMD()
	{ 
		//delete new unit
		if (new_row == -1 && new_col == -1)
		{
			m_ppap_manager.SetWillSpawnUnit (null);
		}
		else
		{
			GridData grid = m_ppap_manager.GetGridData (new_row, new_col);
			grid.GetUnit ().Release ();
			grid.SetUnitData (null);
		}
	}
}

public class PPAPCommandActive : PPAPCommand
{
	public int active_unit_id;
	public UNIT_TYPE active_unit_type;

	public int active_row;
	public int active_col;

	public bool is_active;

	PPAPManager m_ppap_manager;

	public PPAPCommandActive(int unitID, UNIT_TYPE type, int row, int col, bool isActive)
	{
		cmd_type = PPAP_CMD_TYPE.ACTIVE;
		active_unit_id = unitID;
		active_unit_type = type;
		active_row = row;
		active_col = col;
		is_active = isActive;
		m_ppap_manager = GameObject.FindWithTag ("Managers").GetComponent<PPAPManager>();
	}

	public override string GetInfo()
	{
		return "[ACTIVE]:(" + active_row + "," + active_col + ") : " + is_active;
	}

	/// <summary>
	/// Undo writes the negation of is_active rather than a saved earlier value.
	/// </summary>
	protected override void DoCMD()
	{
		GridData grid = m_ppap_manager.GetGridData (active_row, active_col);
		UnitData unitData = grid.GetUnit ();
		unitData.SetActive (is_active);
	}

	protected override void UndoCMD()
	{
		GridData grid = m_ppap_manager.GetGridData (active_row, active_col);
		UnitData unitData = grid.GetUnit ();
		unitData.SetActive (!is_active);
	}
}

public class PPAPCommandRelease : PPAPCommand
{
	public int release_unit_id;
	public UNIT_TYPE release_unit_type;

	public int release_row;
	public int release_col;

	public bool release_has_coin;

	public int release_pen_index_0;
	public int release_pen_index_1;

	PPAPManager m_ppap_manager;

	public PPAPCommandRelease(int unitID, UNIT_TYPE type, int row, int col)
	{
		cmd_type = PPAP_CMD_TYPE.RELEASE;
		release_unit_id = unitID;
		release_unit_type = type;
		release_row = row;
		release_col = col;
		m_ppap_manager = GameObject.FindWithTag ("Managers").GetComponent<PPAPManager>();
	}

	public override string GetInfo()
	{
		return "[RELEASE]:(" + release_row + "," + release_col + ")";
	}

	/// <summary>
	/// Coin and pen indexes are captured at Do time so Undo can rebuild a unit with the same ID,
	/// type and contents; the released object itself is not brought back.
	/// </summary>
	protected override void DoCMD()
	{
		GridData grid = m_ppap_manager.GetGridData (release_row, release_col);
		UnitData unit = grid.GetUnit ();
		release_has_coin = unit.HasCoin ();
		release_pen_index_0 = unit.GetPenIndex0 ();
		release_pen_index_1 = unit.GetPenIndex1 ();
		unit.Release ();
		grid.SetUnitData (null);
	}

	protected override void UndoCMD()
	{
		UnitData unit = new UnitData (release_unit_id, release_unit_type, release_has_coin, release_pen_index_0, release_pen_index_1);
		// (-1,-1) restores into the pending slot, the same marker NEW uses.
		if (release_row == -1 && release_col == -1)
		{
			m_ppap_manager.SetWillSpawnUnit (unit);
		}
		else
		{
			GridData grid = m_ppap_manager.GetGridData (release_row, release_col);
			unit.SetGrid (grid);
			grid.SetUnitData (unit);
		}
	}
}

public class PPAPCommandCombine : PPAPCommand
{
	public UNIT_TYPE combine_unit_type;

	//from -> to
	public int combine_from_unit_id;
	public int combine_to_unit_id;

	public UNIT_TYPE combine_from_unit_type;
	public UNIT_TYPE combine_to_unit_type;

	public int combine_from_row;
	public int combine_from_col;
	public int combine_to_row;
	public int combine_to_col;

	public bool has_coin;

	PPAPManager m_ppap_manager;

	/// <summary>
	/// Positions come from each unit's grid at construction, so both units must already sit in
	/// cells.
	/// </summary>
	public PPAPCommandCombine(UNIT_TYPE combineType, UnitData from, UnitData to, bool hasCoin)
	{
		cmd_type = PPAP_CMD_TYPE.COMBINE;
		combine_unit_type = combineType;

		combine_from_unit_id = from.GetUnitID ();
		combine_to_unit_id = to.GetUnitID ();

		combine_from_unit_type = from.GetUnitType ();
		combine_to_unit_type = to.GetUnitType ();

		combine_from_row = from.GetGrid ().row;
		combine_from_col = from.GetGrid ().col;
		combine_to_row = to.GetGrid ().row;
		combine_to_col = to.GetGrid ().col;

		has_coin = hasCoin;

		m_ppap_manager = GameObject.FindWithTag ("Managers").GetComponent<PPAPManager>();
	}

	public override string GetInfo()
	{
		return "[COMBINE]: " + combine_from_unit_id + "(" + combine_from_row + "," + combine_from_col + ") -> " + 
			combine_to_unit_id + " (" + combine_to_row + "," + combine_to_col + ")";
	}

	/// <summary>
	/// The source unit gets (true, -1, -1) and the target records the source cell; e.g. from (3,1)
	/// to (4,1) the target gets (true, 3, 1). Undo sends (false, -1, -1) to both.
	/// </summary>
	protected override void DoCMD()
	{
		GridData from = m_ppap_manager.GetGridData (combine_from_row, combine_from_col);
		GridData to = m_ppap_manager.GetGridData (combine_to_row, combine_to_col);

		UnitData unitFrom = from.GetUnit ();
		UnitData unitTo = to.GetUnit ();

		unitFrom.SetCombine (true, -1, -1);
		unitTo.SetCombine (true, combine_from_row, combine_from_col);
	}

	protected override void UndoCMD()
	{
		GridData from = m_ppap_manager.GetGridData (combine_from_row, combine_from_col);
		GridData to = m_ppap_manager.GetGridData (combine_to_row, combine_to_col);

		UnitData unitFrom = from.GetUnit ();
		UnitData unitTo = to.GetUnit ();

		unitFrom.SetCombine (false, -1, -1);
		unitTo.SetCombine (false, -1, -1);
	}
}

public class PPAPCommandMove : PPAPCommand
{
	public int move_unit_id;

	public int move_from_row;
	public int move_from_col;
	public int move_to_row;
	public int move_to_col;

	PPAPManager m_ppap_manager;

	public PPAPCommandMove(int unitID, int from_row, int from_col, int to_row, int to_col)
	{
		cmd_type = PPAP_CMD_TYPE.MOVE;
		move_unit_id = unitID;
		move_from_row = from_row;
		move_from_col = from_col;
		move_to_row = to_row;
		move_to_col = to_col;
		m_ppap_manager = GameObject.FindWithTag ("Managers").GetComponent<PPAPManager>();
	}

	public override string GetInfo()
	{
		return "[MOVE]: " + move_unit_id + "(" + move_from_row + "," + move_from_col + ") -> (" + move_to_row + "," + move_to_col + ")";
	}

	/// <summary>
	/// From (-1,-1) the pending unit enters the target cell and the pending slot is emptied;
	/// otherwise the source cell is emptied. In both cases the unit's grid reference is updated to
	/// the target cell.
	/// </summary>
	protected override void DoCMD()
	{
		if (move_from_row == -1 && move_from_col == -1)
		{
			GridData toGrid = m_ppap_manager.GetGridData (move_to_row, move_to_col);
			UnitData unitData = m_ppap_manager.GetWillSpawnUnitData ();
			m_ppap_manager.SetWillSpawnUnit (null);
			toGrid.SetUnitData (unitData);
			unitData.SetGrid (toGrid);
		}
		else
		{
			GridData fromGrid = m_ppap_manager.GetGridData (move_from_row, move_from_col);
			GridData toGrid = m_ppap_manager.GetGridData (move_to_row, move_to_col);
			UnitData unitData = fromGrid.GetUnit ();
			fromGrid.SetUnitData (null);
			toGrid.SetUnitData (unitData);
			unitData.SetGrid (toGrid);
		}
	}

	/// <summary>
	/// Works from the unit now in the target cell, returning it to the pending slot with no grid,
	/// or back to the source cell.
	/// </summary>
	protected override void UndoCMD()
	{
		if (move_from_row == -1 && move_from_col == -1)
		{
			GridData toGrid = m_ppap_manager.GetGridData (move_to_row, move_to_col);
			UnitData unitData = toGrid.GetUnit ();
			m_ppap_manager.SetWillSpawnUnit (unitData);
			toGrid.SetUnitData (null);
			unitData.SetGrid (null);
		}
		else
		{
			GridData fromGrid = m_ppap_manager.GetGridData (move_from_row, move_from_col);
			GridData toGrid = m_ppap_manager.GetGridData (move_to_row, move_to_col);
			UnitData unitData = toGrid.GetUnit ();
			fromGrid.SetUnitData (unitData);
			toGrid.SetUnitData (null);
			unitData.SetGrid (fromGrid);
		}
	}
}
