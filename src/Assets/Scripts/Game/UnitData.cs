/*
 * Holds the logical state of one piece on the PPAP grid and runs its per-update state machine: a
 * birth delay, then IDLE, where it falls, combines or clears itself, and short IN_DOWN and
 * IN_COMBINE waits that lead back to IDLE. Board changes such as moves, combines, releases, new
 * units and deactivation are queued on PPAPManager's command list rather than applied here. Update
 * runs at most once until the caller clears m_already_update through SetAlreadyUpdate(false). The
 * pairs APPLE+PEN, PINEAPPLE+PEN and APPLE_PEN+PINEAPPLE_PEN combine, the last one into PPAP, and
 * an idle PPAP queues its own release, which scores a point in Release.
 */
using UnityEngine;

public class UnitData
{
    private int m_unit_id = -1;
    private UNIT_TYPE m_unit_type = UNIT_TYPE.APPLE;
    private UNIT_STATE m_unit_state = UNIT_STATE.IN_BORN;
    private bool m_is_active = false;
    private PPAPManager m_ppap_manager;
    /// <summary>
    /// Wait after a one-row fall before the unit is IDLE again.
    /// </summary>
    TimeClick m_in_down_time_click = new TimeClick(0.1f);
    /// <summary>
    /// While m_is_active, the unit steps down only when this 1-second timer has run out; an
    /// inactive unit tries to fall on every idle update.
    /// </summary>
    TimeClick m_down_cd_time_click = new TimeClick(1.0f);
    /// <summary>
    /// Birth delay before the first IDLE update; the constructor raises it to 0.5 s for PPAP units.
    /// </summary>
    TimeClick m_borning_time_click = new TimeClick(0.2f);
    private GridData m_grid;
    /// <summary>
    /// Stops a second Update in the same pass, which matters when several units are updated in one
    /// loop; only SetAlreadyUpdate clears it.
    /// </summary>
    private bool m_already_update = false;
    /// <summary>
    /// Cell of the combine partner; -1 means no partner, and the IN_COMBINE timer then does not
    /// run.
    /// </summary>
    private int m_combine_row = -1;
    private int m_combine_col = -1;
    /// <summary>
    /// How long a unit stays IN_COMBINE before CombineOver queues the merge.
    /// </summary>
    TimeClick m_combine_time_click = new TimeClick(0.4f);
    private bool m_has_coin;
    private int m_pen_index_0;
    private int m_pen_index_1;

    /// <summary>
    /// Looks up PPAPManager on the object tagged "Managers", so that object must exist when a unit
    /// is built. Every unit starts IN_BORN with fresh timers.
    /// </summary>
    public UnitData(int ID, UNIT_TYPE type, bool hasCoin, int penIndex0, int penIndex1)
    {
        m_ppap_manager = GameObject.FindWithTag("Managers").GetComponent<PPAPManager>();

        m_unit_type = type;
        SetState(UNIT_STATE.IN_BORN);

        m_unit_id = ID;
        m_is_active = false;
        m_in_down_time_click.Reset();
        m_down_cd_time_click.Reset();
        m_borning_time_click.Reset();

        m_has_coin = hasCoin;

        m_pen_index_0 = penIndex0;
        m_pen_index_1 = penIndex1;


        if (type == UNIT_TYPE.PPAP)
            m_borning_time_click.SetTime(0.5f);
    }

    public UNIT_TYPE GetUnitType() { return m_unit_type; }

    public UNIT_STATE GetUnitState() { return m_unit_state; }

    public int GetUnitID() { return m_unit_id; }

    public void SetGrid(GridData grid) { m_grid = grid; }
    public GridData GetGrid() { return m_grid; }

    public bool IsActive() { return m_is_active; }

    /// <summary>
    /// Returns true when this call queued a command or changed state. IN_BORN and IN_COMBINE count
    /// down by the time passed in, while IDLE and IN_DOWN use Time.deltaTime directly.
    /// </summary>
    public bool Update(float time)
    {
        if (m_already_update)
            return false;

        m_already_update = true;

        switch (m_unit_state)
        {
            case UNIT_STATE.IDLE:

                if (m_is_active)
                {
                    // If the cooldown has run out but MoveDown fails, the timer stays latched as
                    // over, so the next idle update tries to fall again at once.
                    if (m_down_cd_time_click.Click(Time.deltaTime))
                    {
                        if (MoveDown())
                        {
                            m_down_cd_time_click.Reset();
                            return true;
                        }
                    }
                } 
                else
                {
                    if (MoveDown())
                        return true;
                }

                // Falling is tried first, combining second and clearing a PPAP last, and each
                // returns as soon as it succeeds.
                if (TryCombine())
                    return true;

                if (CheckPPAP())
                    return true;

                break;

            case UNIT_STATE.IN_BORN:

                // With the default 0.2 s and updates of 0.05 s, the fourth update moves the unit
                // to IDLE.
                if (m_borning_time_click.Click(time))
                {
                    SetState(UNIT_STATE.IDLE);
                    m_borning_time_click.Reset();
                    return true;
                }

                break;

            case UNIT_STATE.IN_COMBINE:

                if (m_combine_row != -1 && m_combine_col != -1)
                {
                    if (m_combine_time_click.Click(time))
                    {
                        SetState(UNIT_STATE.IDLE);
                        m_combine_time_click.Reset();
                        CombineOver();
                        return true;
                    }
                }

                break;

            case UNIT_STATE.IN_DOWN:

                if(m_in_down_time_click.Click(Time.deltaTime))
                {
                    SetState(UNIT_STATE.IDLE);
                    m_in_down_time_click.Reset();
                    // Restarting the fall cooldown here makes an active unit wait the full second
                    // after landing before its next step down.
                    m_down_cd_time_click.Reset();
                    return true;
                }

                break;
        }

        return false;
    }

    public void SetAlreadyUpdate(bool already)
    {
        m_already_update = already;
    }

    public void SetActive(bool isActive)
    {
        m_is_active = isActive;
    }

    public void SetCombine(bool isInCombine, int combineRow, int combineCol)
    {
        SetState(isInCombine ? UNIT_STATE.IN_COMBINE : UNIT_STATE.IDLE);
        m_combine_row = combineRow;
        m_combine_col = combineCol;
        m_combine_time_click.Reset();
    }

    /// <summary>
    /// Queues a jump straight to the lowest free cell in col, then deactivation, then a combine
    /// attempt. Nothing is queued when GetBottomRow finds no free cell.
    /// </summary>
    public void SetMoveBottom(int col)
    {
        int moveRow = GetBottomRow(col);

        if (moveRow != -1)
        {
            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandMove(m_unit_id, m_grid.row, m_grid.col, moveRow, col));
            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandActive(m_unit_id, m_unit_type, moveRow, m_grid.col, false));
            TryCombine();
        }
    }

    /// <summary>
    /// The PPAP point is counted here, so it is added whenever a PPAP unit is released.
    /// </summary>
    public void Release()
    {
        if(m_unit_type == UNIT_TYPE.PPAP)
            m_ppap_manager.AddPPAPScore(1);

        m_grid = null;
    }

    public int GetBottomRow(int col)
    {
        // In its own column the scan starts below the unit, since its own cell is taken. In
        // another column it starts at the same row, which must itself be empty.
        int moveRowStart = m_grid.col == col ? (m_grid.row + 1) : m_grid.row;
        int moveRow = -1;

        // Rows grow downward. The scan stops at the first occupied cell. Example: a unit at row 2
        // in col 3 with rows 3 and 4 empty and row 5 filled returns 4.
        for (int row = moveRowStart; row < PPAPManager.GRID_ROW; ++row)
        {
            GridData gridData = m_ppap_manager.GetGridData(row, col);
            if (gridData.GetUnit() == null)
                moveRow = row;
            else
                break;
        }

        return moveRow;
    }

    /// <summary>
    /// Asks whether this unit would combine if it were placed in the empty cell (row, col); an
    /// occupied cell gives false.
    /// </summary>
    public bool GridCanCombine(int row, int col)
    {
        GridData grid = m_ppap_manager.GetGridData(row, col);

        if (grid.GetUnit() != null)
            return false;

        int combineRow = -1;
        int combineCol = -1;
        UNIT_TYPE combineType = UNIT_TYPE.APPLE;
        bool isDown = false;

        return CanCombine(row, col, ref combineRow, ref combineCol, ref combineType, ref isDown);
    }

    public bool HasCoin()
    {
        return m_has_coin;
    }

    public int GetPenIndex0()
    {
        return m_pen_index_0;
    }

    public int GetPenIndex1()
    {
        return m_pen_index_1;
    }

    /// <summary>
    /// Debug label such as "AP 12".
    /// </summary>
    public string GetInfo()
    {
        string type = string.Empty;
        switch (m_unit_type)
        {
            case UNIT_TYPE.APPLE:
                type = "A";
                break;
            case UNIT_TYPE.PEN:
                type = "PEN";
                break;
            case UNIT_TYPE.APPLE_PEN:
                type = "AP";
                break;
            case UNIT_TYPE.PINEAPPLE:
                type = "P";
                break;
            case UNIT_TYPE.PINEAPPLE_PEN:
                type = "PP";
                break;
            case UNIT_TYPE.PPAP:
                type = "PPAP";
                break;
        }

        type += (" " + m_unit_id);

        return type;
    }

    private void SetState(UNIT_STATE state)
    {
        m_unit_state = state;
    }

    private bool MoveDown()
    {
        bool isMove = Move(1, 0);

        if(!isMove)
        {
            // An active unit that cannot fall has landed, so its deactivation is queued.
            if(m_is_active)
                m_ppap_manager.GetCommands().AddCommand(new PPAPCommandActive(m_unit_id, m_unit_type, m_grid.row, m_grid.col, false));

            return false;
        }

        SetState(UNIT_STATE.IN_DOWN);
        return true;
    }

    private bool TryCombine()
    {
        if (m_unit_state != UNIT_STATE.IDLE)
            return false;

        int combineRow = -1;
        int combineCol = -1;
        UNIT_TYPE combineType = UNIT_TYPE.APPLE;
        bool isDown = false;

        bool canCombine = CanCombine(m_grid.row, m_grid.col, ref combineRow, ref combineCol, ref combineType, ref isDown);

        if (canCombine)
        {
            UnitData toUnit = m_ppap_manager.GetGridData(combineRow, combineCol).GetUnit();
            // The merged unit carries a coin if either input had one.
            bool hasCoin = (m_has_coin || toUnit.HasCoin());

            // isDown means the partner is directly below, and then this unit is passed first to
            // PPAPCommandCombine; otherwise the partner is passed first.
            if (isDown)
                m_ppap_manager.GetCommands().AddCommand(new PPAPCommandCombine(combineType, this, toUnit, hasCoin));
            else
                m_ppap_manager.GetCommands().AddCommand(new PPAPCommandCombine(combineType, toUnit, this, hasCoin));

            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandActive(m_unit_id, m_unit_type, m_grid.row, m_grid.col, false));
            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandActive(toUnit.GetUnitID(), toUnit.GetUnitType(), combineRow, combineCol, false));

            return true;
        }

        return false;
    }

    private bool CanCombine(int row, int col, ref int combineRow, ref int combineCol, ref UNIT_TYPE combineType, ref bool isDown)
    {
        // Neighbours are checked in the order below, left, right, and the first one that matches
        // wins. Cells off the grid come back null and are skipped.
        PPAP_LOCATION[] offsetGrids = new PPAP_LOCATION[3];
        offsetGrids[0].col = 0;
        offsetGrids[0].row = 1;

        offsetGrids[1].col = -1;
        offsetGrids[1].row = 0;

        offsetGrids[2].col = 1;
        offsetGrids[2].row = 0;

        for (int i = 0; i < offsetGrids.Length; ++i)
        {
            int targetRow = row + offsetGrids[i].row;
            int targetCol = col + offsetGrids[i].col;

            GridData grid = m_ppap_manager.GetGridData(targetRow, targetCol);

            if (grid == null)
                continue;

            UnitData unit = grid.GetUnit();
            // Only an idle neighbour can take part, so a falling, newborn or already merging unit
            // is skipped.
            if (unit == null || unit.GetUnitState() != UNIT_STATE.IDLE)
                continue;

            bool isCombine = GetCombineType(unit.GetUnitType(), m_unit_type, ref combineType);

            if(isCombine)
            {
                combineRow = targetRow;
                combineCol = targetCol;
                isDown = (i == 0);

                return true;
            }
        }

        return false;
    }

    private void CombineOver()
    {
        if (m_combine_row != -1 && m_combine_col != -1)
        {
            int row = m_grid.row;
            int col = m_grid.col;

            GridData combineGrid = m_ppap_manager.GetGridData(m_combine_row, m_combine_col);
            UnitData combineUnit = combineGrid.GetUnit();

            UNIT_TYPE combineType = UNIT_TYPE.APPLE;

            // The combine type is worked out again from the pair. If it no longer combines, an
            // error is logged and nothing is queued.
            bool isCombine = GetCombineType(m_unit_type, combineUnit.GetUnitType(), ref combineType);

            if(!isCombine)
            {
                Debug.Log("CombineOver Error : not combine");
                return;
            }

            // At most one coin is added per merge, at this unit's cell, even if both units carried
            // one.
            if (m_has_coin || combineUnit.HasCoin())
                m_ppap_manager.AddCoinCount(1, row, col);

            // When this unit is a PEN, its index goes in the first slot; otherwise the partner's
            // goes first. Both slots take each unit's GetPenIndex0.
            int penIndex0 = (m_unit_type == UNIT_TYPE.PEN) ? GetPenIndex0() : combineUnit.GetPenIndex0();
            int penIndex1 = (m_unit_type == UNIT_TYPE.PEN) ? combineUnit.GetPenIndex0() : GetPenIndex0();

            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandRelease(m_unit_id, m_unit_type, m_grid.row, m_grid.col));
            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandRelease(combineUnit.GetUnitID(), combineUnit.GetUnitType(), combineGrid.row, combineGrid.col));

            // The merged unit gets a fresh ID and is created at this unit's cell, so the partner's
            // cell is left empty.
            int ID = m_ppap_manager.GetUnitID();
            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandNew(ID, combineType, row, col, false, penIndex0, penIndex1));
            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandActive(ID, combineType, row, col, false));
        }
    }

    private bool CheckPPAP()
    {
        if (m_unit_type == UNIT_TYPE.PPAP)
        {
            m_ppap_manager.GetCommands().AddCommand(new PPAPCommandRelease(m_unit_id, m_unit_type, m_grid.row, m_grid.col));
            return true;
        }

        return false;
    }

    private bool Move(int offsetRow, int offsetCol)
    {
        int toRow = m_grid.row + offsetRow;
        int toCol = m_grid.col + offsetCol;
        GridData targetGrid = m_ppap_manager.GetGridData(toRow, toCol);
        // A target off the grid comes back null, so a unit on the bottom row cannot move down.
        if (targetGrid == null)
            return false;

        if (targetGrid.GetUnit() != null)
            return false;

        m_ppap_manager.GetCommands().AddCommand(new PPAPCommandMove(m_unit_id, m_grid.row, m_grid.col, toRow, toCol));

        return true;
    }

    private bool GetCombineType(UNIT_TYPE fromType, UNIT_TYPE toType, ref UNIT_TYPE combineType)
    {
        bool isCombine = false;

        // Each rule accepts both orders, so argument order does not affect the result.
        if ((fromType == UNIT_TYPE.APPLE && toType == UNIT_TYPE.PEN) ||
            (fromType == UNIT_TYPE.PEN && toType == UNIT_TYPE.APPLE))
        {
            isCombine = true;
            combineType = UNIT_TYPE.APPLE_PEN;
        }
        else if ((fromType == UNIT_TYPE.PINEAPPLE && toType == UNIT_TYPE.PEN) ||
                 (fromType == UNIT_TYPE.PEN && toType == UNIT_TYPE.PINEAPPLE))
        {
            isCombine = true;
            combineType = UNIT_TYPE.PINEAPPLE_PEN;
        }
        else if ((fromType == UNIT_TYPE.PINEAPPLE_PEN && toType == UNIT_TYPE.APPLE_PEN) ||
                 (fromType == UNIT_TYPE.APPLE_PEN && toType == UNIT_TYPE.PINEAPPLE_PEN))
        {
            isCombine = true;
            combineType = UNIT_TYPE.PPAP;
        }

        return isCombine;
    }
}
