/*
 * Mirrors the puzzle board as pooled UnitView objects. Awake finds the pool and managers by tag
 * and subscribes to data reset, hint reset, command, coin and game-state events. Each applied or
 * reversed command is routed by type to a handler that creates, moves, releases, activates or
 * combines views, which are found by unit id in m_unit_views; hint previews are kept apart in
 * m_hint_views. Grid cells map to local positions under m_views_root at UNIT_SIZE spacing, with
 * rows going down. The class also plays the matching sounds and forwards coin arrivals to its own
 * listeners.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void VIEW_COIN_ADDED_DELEGATE();

public class ViewManager : MonoBehaviour
{
    /// <summary>
    /// Spacing of one cell in local units; the centre of cell (r, c) is ((c + 0.5) * 1.4, -(r +
    /// 0.5) * 1.4), so (0, 0) maps to (0.7, -0.7) and (2, 1) to (2.1, -3.5).
    /// </summary>
    public const float UNIT_SIZE = 1.4f;

    [SerializeField] private Transform m_views_root;
    [SerializeField] private AudioSource m_audio_apple_pen;
    [SerializeField] private AudioSource m_audio_pineapple_pen;
    [SerializeField] private AudioSource m_audio_ppap;
    [SerializeField] private AudioSource m_audio_combine;
    [SerializeField] private AudioSource m_audio_combine_coin;
    [SerializeField] private AudioSource m_audio_active;
    [SerializeField] private Vector2 m_coin_pos;
    [SerializeField] private GameObject m_bg_frame;

    /// <summary>
    /// Real unit views are matched by data id; hint views are created with id -1 so GetUnitView
    /// does not return them for a real unit id.
    /// </summary>
    [SerializeField] private List<UnitView> m_unit_views = new List<UnitView>();
    [SerializeField] private List<UnitView> m_hint_views = new List<UnitView>();

    private PoolManager m_pool_manager;
    private PPAPManager m_ppap_manager;
    private GameManager m_game_manager;

    private VIEW_COIN_ADDED_DELEGATE m_coin_added_delegate;

    void Awake()
    {
        // Objects tagged Pool and Managers must exist when Awake runs, since a missing tag leaves
        // FindWithTag returning null.
        m_pool_manager = GameObject.FindWithTag("Pool").GetComponent<PoolManager>();
        m_ppap_manager = GameObject.FindWithTag("Managers").GetComponent<PPAPManager>();
        m_game_manager = GameObject.FindWithTag("Managers").GetComponent<GameManager>();

        m_ppap_manager.AddDataResetCallback( DataResetCallback );
        m_ppap_manager.AddHintResetCallback( HintResetCallback );
        m_ppap_manager.GetCommands().AddCommandDoCallback( CommandCallback );
        m_ppap_manager.AddCoinAddedCallback( CoinAddedCallback );
        m_game_manager.AddStateChangeCallback( GameStateChanged );

        // Puts the corner of row 0, col 0 at local (-3.5, 4.9), and cells extend right and down
        // from there.
        var xPos = -5.5f + 2.0f;
        var yPos = 4.9f;
        m_views_root.transform.localPosition = new Vector3( xPos, yPos, 0 );

        // The frame stays hidden until GameStateChanged reports PLAYING or RESULT.
        m_bg_frame.SetActive( false );
    }

    private void GameStateChanged()
    {
        m_bg_frame.SetActive( m_game_manager.GetState() == GAME_STATE.PLAYING || m_game_manager.GetState() == GAME_STATE.RESULT );
    }

	public void ViewCoinAdded()
    {
        // The delegate is null until AddViewCoinAddedCallback subscribes at least once.
        if( m_coin_added_delegate != null )
        {
            m_coin_added_delegate();
        }
    }

    public void AddViewCoinAddedCallback( VIEW_COIN_ADDED_DELEGATE callback )
    {
        m_coin_added_delegate += callback;
    }

    /// <summary>
    /// Returns every unit view to the pool; hint views are left in place here.
    /// </summary>
    private void DataResetCallback()
    {
        foreach( var unitView in m_unit_views )
        {
            m_pool_manager.GOReturnToPool( GO_TYPE.UNIT_VIEW, unitView.gameObject );
        }
        m_unit_views.Clear();
    }

    private void HintResetCallback()
    {
        // Clearing first keeps the earlier hints from staying alongside the new set.
        ClearHintViews();
        SetHintViews();
    }

    /// <summary>
    /// The coin starts at the world position of the source cell centre, so fromRow 1, fromCol 2
    /// gives local (3.5, -2.1) before TransformPoint, and it flies to m_coin_pos.
    /// </summary>
    private void CoinAddedCallback( int fromRow, int fromCol )
    {
        GameObject coinViewGO = m_pool_manager.GetGOFromPool( GO_TYPE.COIN_VIEW );
        var coinView = coinViewGO.GetComponent<CoinView>();
        coinView.gameObject.SetActive( true );

        Vector3 tempPos = m_views_root.TransformPoint( new Vector3( (fromCol + 0.5f) * UNIT_SIZE, (fromRow + 0.5f) * -UNIT_SIZE, 0 ) );
        Vector2 fromPos = new Vector2( tempPos.x, tempPos.y );

        coinView.SetMove( fromPos, m_coin_pos );
    }

    private void CommandCallback( PPAPCommand cmd, bool isDo )
    {
        // Each cast assumes that cmd_type matches the concrete command class.
        switch( cmd.cmd_type )
        {
        case PPAP_CMD_TYPE.NEW :
            CommandViewNew( (PPAPCommandNew)cmd, isDo );
            break;
        case PPAP_CMD_TYPE.MOVE :
            CommandViewMove( (PPAPCommandMove)cmd, isDo );
            break;
        case PPAP_CMD_TYPE.RELEASE :
            CommandViewRelease( (PPAPCommandRelease)cmd, isDo );
            break;
        case PPAP_CMD_TYPE.ACTIVE :
            CommandViewActive( (PPAPCommandActive)cmd, isDo );
            break;
        case PPAP_CMD_TYPE.COMBINE :
            CommandViewCombine( (PPAPCommandCombine)cmd, isDo );
            break;
        }
    }

    private void CommandViewNew( PPAPCommandNew cmd, bool isDo )
    {
        if( isDo )
        {
            CreateUnitView( cmd.new_unit_id, cmd.new_unit_type, cmd.new_has_coin, cmd.new_pen_index_0, cmd.new_pen_index_1, cmd.new_row, cmd.new_col );
        }
        else
        {
            // Undoing a NEW removes the view that was created under the same id.
            ReleaseUnitView( cmd.new_unit_id );
        }
    }

    private void CommandViewMove( PPAPCommandMove cmd, bool isDo )
    {
        var unitView = GetUnitView( cmd.move_unit_id );

        if( isDo )
        {
            Vector2 pos = new Vector2( (cmd.move_to_col + 0.5f) * UNIT_SIZE, (cmd.move_to_row + 0.5f) * -UNIT_SIZE );
            unitView.SetMove( pos, false );
        }
        else
        {
            // Undo sends the view back to the centre of the cell the move started from.
            Vector2 pos = new Vector2( (cmd.move_from_col + 0.5f) * UNIT_SIZE, (cmd.move_from_row + 0.5f) * -UNIT_SIZE );
            unitView.SetMove( pos, false );
        }
    }

    private void CommandViewRelease( PPAPCommandRelease cmd, bool isDo )
    {
        if( isDo )
        {
            ReleaseUnitView( cmd.release_unit_id );
        }
        else
        {
            // Undo rebuilds the released view with no coin and both pen indices 0.
            CreateUnitView( cmd.release_unit_id, cmd.release_unit_type, false, 0, 0, cmd.release_row, cmd.release_col );
        }
    }

    private void CommandViewActive( PPAPCommandActive cmd, bool isDo )
    {
        // Activating shows the hints, and deactivating clears them and plays the active sound;
        // undo only flips the view's flag and leaves the hints as they are.
        if( isDo )
        {
            var unitView = GetUnitView( cmd.active_unit_id );
            unitView.SetActive( cmd.is_active );
            if( cmd.is_active )
            {
                SetHintViews();
            }
            else
            {
                ClearHintViews();
                m_audio_active.Play();
            }
        }
        else
        {
            var unitView = GetUnitView( cmd.active_unit_id );
            unitView.SetActive( !cmd.is_active );
        }
    }

    private void CommandViewCombine( PPAPCommandCombine cmd, bool isDo )
    {
        var fromUnitView = GetUnitView( cmd.combine_from_unit_id );
        var toUnitView = GetUnitView( cmd.combine_to_unit_id );

        // The from-view moves by the offset to the target cell, so combining from (2, 1) into (2,
        // 3) gives offsetCol 2 and offsetRow 0, which is (2.8, 0); the to-view stays put. Each
        // view is given the other's type and the result type.
        int offsetRow = cmd.combine_to_row - cmd.combine_from_row;
        int offsetCol = cmd.combine_to_col - cmd.combine_from_col;
        Vector2 offsetPos = new Vector2( offsetCol * UNIT_SIZE, offsetRow * -UNIT_SIZE );

        fromUnitView.SetCombine( offsetPos, cmd.combine_to_unit_type, cmd.combine_unit_type, isDo );
        toUnitView.SetCombine( Vector2.zero, cmd.combine_from_unit_type, cmd.combine_unit_type, isDo );

        // Sounds and the star effect run on both do and undo; PPAP also places stars at the world
        // origin.
        switch( cmd.combine_unit_type )
        {
        case UNIT_TYPE.APPLE_PEN :
            m_audio_apple_pen.Play();
            break;
        case UNIT_TYPE.PINEAPPLE_PEN :
            m_audio_pineapple_pen.Play();
            break;
        case UNIT_TYPE.PPAP :
            m_audio_ppap.Play();

            var effectStars = m_pool_manager.GetGOFromPool( GO_TYPE.EFFECT_STARS );
            effectStars.transform.position = Vector3.zero;
            effectStars.SetActive( true );
            var particleSys = effectStars.GetComponent<ParticleSystem>();
            particleSys.Play();
            break;
        }

        // The coin or plain combine sound plays in addition to any type-specific sound above.
        if( cmd.has_coin )
        {
            m_audio_combine_coin.Play();
        }
        else
        {
            m_audio_combine.Play();
        }
    }

    private void CreateUnitView( int unitID, UNIT_TYPE unitType, bool hasCoin, int penIndex0, int penIndex1, int row, int col )
    {
        // View
        GameObject viewGO = m_pool_manager.GetGOFromPool( GO_TYPE.UNIT_VIEW );
        var unitView = viewGO.GetComponent<UnitView>();
        unitView.gameObject.SetActive( true );
        unitView.Init( unitID, unitType, hasCoin, penIndex0, penIndex1 );
        unitView.transform.SetParent( m_views_root );

        // A view is parented before SetMove is called, so these local coordinates are relative to
        // m_views_root.
        float posX = (col + 0.5f) * UNIT_SIZE;
        float posY = (row + 0.5f) * -UNIT_SIZE;

        // Row and col both -1 mean a spawn spot outside the grid at local (3.5, 1.4).
        if( row == -1 && col == -1 )
        {
            posX = 3.5f;
            posY = UNIT_SIZE;
        }

        Vector2 pos = new Vector2( posX, posY );
        unitView.SetMove( pos, true );

        unitView.transform.localScale = Vector3.one;

        unitView.SetBorn();

        m_unit_views.Add( unitView );
    }

    private void ReleaseUnitView( int unitID )
    {
        // The id has to belong to a tracked view, because a null result from GetUnitView is
        // dereferenced at once.
        var unitView = GetUnitView( unitID );
        m_unit_views.Remove( unitView );
        m_pool_manager.GOReturnToPool( GO_TYPE.UNIT_VIEW, unitView.gameObject );
    }

    /// <summary>
    /// Linear search over the tracked views by data id; on a miss it logs the id and returns null.
    /// </summary>
    private UnitView GetUnitView( int unitID )
    {
        foreach( var unitView in m_unit_views )
        {
            if( unitView.GetDataID() == unitID )
            {
                return unitView;
            }
        }

        Debug.Log("GetUnitView Error : "+unitID);
        return null;
    }

    private void SetHintViews()
    {
        HINT_DATA hintData = new HINT_DATA();
        // The manager fills hintData through ref, giving one unit type for all hint views and one
        // grid entry per view.
        m_ppap_manager.GetHintGrids( ref hintData );

        foreach( var hintGrid in hintData.grids )
        {
            GameObject viewGO = m_pool_manager.GetGOFromPool( GO_TYPE.UNIT_VIEW );
            var unitView = viewGO.GetComponent<UnitView>();
            unitView.gameObject.SetActive( true );

            // Id -1 keeps hint views apart from real units when looked up by id.
            unitView.Init( -1, hintData.unit_type, hintGrid.has_coin, hintGrid.pen_index_0, hintGrid.pen_index_1 );
            unitView.transform.SetParent( m_views_root );

            Vector2 pos = new Vector2( (hintGrid.loc.col + 0.5f) * UNIT_SIZE, (hintGrid.loc.row + 0.5f) * -UNIT_SIZE );
            unitView.SetMove( pos, true );

            unitView.transform.localScale = Vector3.one;
            unitView.SetHint( hintGrid );

            m_hint_views.Add( unitView );
        }
    }

    /// <summary>
    /// Returns every hint view to the pool and empties the list so that later calls start from
    /// none.
    /// </summary>
    private void ClearHintViews()
    {
        foreach( var unitView in m_hint_views )
        {
            m_pool_manager.GOReturnToPool( GO_TYPE.UNIT_VIEW, unitView.gameObject );
        }
        m_hint_views.Clear();
    }
}
