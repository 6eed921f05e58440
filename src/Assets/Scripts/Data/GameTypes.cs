/*
 * Shared game types: object-pool entries, hint data for placing a unit, game and unit states,
 * command kinds, grid locations, and the callback signatures that managers use to notify views.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void DATA_CHANGED_DELEGATE();

[System.Serializable]
public struct GO_POOL
{
    public GO_TYPE go_type;
    public List<GameObject> game_objects_list;
}

public struct HINT_GRID
{
    public PPAP_LOCATION loc;
    public bool can_combine;
    public bool has_coin;
    public int pen_index_0;
    public int pen_index_1;
}

public struct HINT_DATA
{
    public UNIT_TYPE unit_type;
    public List<HINT_GRID> grids;
}

public enum GAME_STATE
{
    MAIN,
    PLAYING,
    PAUSING,
    RESULT,
    STORE,
    SETTINGS,
    CREDITS,
}

public delegate void GAME_STATE_CHANGE_DELEGATE( );

public enum GO_TYPE
{
    UNIT_VIEW,
    COIN_VIEW,
    EFFECT_STARS,
}

/// <summary>
/// isDo is true when a command is applied and false when it is reversed; ViewManager picks each
/// view change from it.
/// </summary>
public delegate void COMMAND_DO_DELEGATE( PPAPCommand cmd, bool isDo );

public enum UNIT_TYPE
{
    APPLE,
    PEN,
    PINEAPPLE,
    APPLE_PEN,
    PINEAPPLE_PEN,
    PPAP,
}

public enum UNIT_STATE
{
    IDLE,
    IN_BORN,
    IN_COMBINE,
    IN_DOWN,
}

public enum PPAP_CMD_TYPE
{
    NEW,
    MOVE,
    RELEASE,
    ACTIVE,
    COMBINE,
}

/// <summary>
/// In ViewManager's layout rows run downward and columns rightward; row and col both -1 mark an
/// off-grid spawn spot.
/// </summary>
public struct PPAP_LOCATION
{
    public int row;
    public int col;
}

public delegate void PPAP_DATA_RESET_DELEGATE( );
public delegate void PPAP_HINT_RESET_DELEGATE( );
public delegate void PPAP_COIN_ADDED_DELEGATE( int fromRow, int fromCol );
