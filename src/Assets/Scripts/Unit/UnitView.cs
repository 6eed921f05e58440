/*
 * Presents one board unit. Init records its id, type and coin flag, activates the matching
 * ViewContent child and returns every tween component to its start state. Later calls animate
 * through those components, and SetHint enables the collider that UITouchInput hits to read back
 * the stored hint grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitView : MonoBehaviour
{
    [SerializeField] private List<ViewContent> m_contents;
    [SerializeField] private SpriteRenderer m_bg_sprite;
    [SerializeField] private UnitViewCollider m_view_collider;

    private int m_unit_data_id;
    private UNIT_TYPE m_unit_data_type;
    private bool m_unit_has_coin;
    private HINT_GRID m_hint_grid;

    private TweenMove m_tween_move;
    private TweenActive m_tween_active;
    private TweenBorn m_tween_born;
    private TweenCombine m_tween_combine;
    private TweenPPAP m_tween_ppap;
    private TweenHint m_tween_hint;

    void Awake()
    {
        m_tween_move = GetComponent<TweenMove>();
        m_tween_active = GetComponent<TweenActive>();
        m_tween_born = GetComponent<TweenBorn>();
        m_tween_combine = GetComponent<TweenCombine>();
        m_tween_ppap = GetComponent<TweenPPAP>();
        m_tween_hint = GetComponent<TweenHint>();
    }

    /// <summary>
    /// Sets the type and coin flag that later calls rely on, and resets every content, the
    /// background and all tweens so no state from an earlier Init remains.
    /// </summary>
    public void Init( int unitID, UNIT_TYPE type, bool hasCoin, int penIndex0, int penIndex1 )
    {
        m_unit_data_id = unitID;
        m_unit_data_type = type;
        m_unit_has_coin = hasCoin;

        foreach( var viewContent in m_contents )
        {
            // Uses the same type-and-coin match as GetCurContent, so only contents matching both
            // stay active.
            viewContent.gameObject.SetActive( m_unit_data_type == viewContent.unit_type && viewContent.has_coin == m_unit_has_coin );
            viewContent.gameObject.transform.localPosition = Vector3.zero;
            viewContent.gameObject.transform.localScale = Vector3.one;
            viewContent.SetAlpha( 1 );
            viewContent.SetLayer( viewContent.LAYER_UNIT );
            viewContent.SetPenIndex( penIndex0, penIndex1 );
        }

        m_bg_sprite.color = Color.white;
        // The collider stays off until SetHint, which keeps non-hint units out of touch raycasts.
        m_view_collider.gameObject.SetActive( false );

        m_tween_move.Reset();
        m_tween_active.SetActive( false );
        m_tween_born.Reset();
        m_tween_combine.Reset();
        m_tween_ppap.Reset();
        m_tween_hint.Reset();
    }

    void Update()
    {

    }

    public int GetDataID()
    {
        return m_unit_data_id;
    }

    public void SetActive( bool isActive )
    {
        m_tween_active.SetActive( isActive );
    }

    /// <summary>
    /// isNow snaps the local position at once; otherwise TweenMove animates toward pos.
    /// </summary>
    public void SetMove( Vector2 pos, bool isNow )
    {
        if( isNow )
        {
            transform.localPosition = new Vector3( pos.x, pos.y, 0 );
        }
        else
        {
            m_tween_move.MoveTo( pos );
        }
    }

    public void SetBorn()
    {
        // A PPAP unit is raised to the combine sorting layer for its own appearance tween; other
        // types use the ordinary born tween.
        if( m_unit_data_type == UNIT_TYPE.PPAP )
        {
            var content = GetCurContent();
            content.SetLayer( content.LAYER_UNIT_COMBINE );
            m_tween_ppap.SetPPAP();
        }
        else
        {
            m_tween_born.SetBorn();
        }
    }

    public void SetCombine( Vector2 pos, UNIT_TYPE combineWithType, UNIT_TYPE combineType, bool isDo )
    {
        Vector2 anchorPos = Vector2.zero;
        float unitSize = 1.0f;

        // Anchor offsets sit 1.4 units out on a diagonal. Only PEN looks at combineWithType: with
        // an APPLE it gets (1.4, -1.4), and with anything else (-1.4, -1.4).
        if( m_unit_data_type == UNIT_TYPE.APPLE ) anchorPos = new Vector2( -unitSize*1.4f, unitSize * 1.4f );
        else if( m_unit_data_type == UNIT_TYPE.PINEAPPLE ) anchorPos = new Vector2( unitSize*1.4f, unitSize * 1.4f );
        else if( m_unit_data_type == UNIT_TYPE.PEN ) 
        {
            if( combineWithType == UNIT_TYPE.APPLE ) anchorPos = new Vector2( unitSize*1.4f, -unitSize * 1.4f );
            else anchorPos = new Vector2( -unitSize*1.4f, -unitSize * 1.4f );
        }
        else if( m_unit_data_type == UNIT_TYPE.APPLE_PEN ) anchorPos = new Vector2( -unitSize*1.4f, unitSize * 1.4f );
        else anchorPos = new Vector2( unitSize*1.4f, unitSize * 1.4f );

        var content = GetCurContent();
        // isDo lifts the content to the combine layer; false puts it back on the unit layer.
        content.SetLayer( isDo ? content.LAYER_UNIT_COMBINE : content.LAYER_UNIT );

        m_tween_combine.SetCombine( pos, anchorPos, combineType );
    }

    /// <summary>
    /// Returns the first content matching both type and coin flag, or null; SetBorn and SetCombine
    /// dereference the result, so a match must exist.
    /// </summary>
    public ViewContent GetCurContent()
    {
        foreach( var content in m_contents )
        {
            if( m_unit_data_type == content.unit_type && m_unit_has_coin == content.has_coin )
            {
                return content;
            }
        }
        return null;
    }

    public SpriteRenderer GetBGSprite()
    {
        return m_bg_sprite;
    }

    public void SetHint( HINT_GRID hintGrid )
    {
        m_hint_grid = hintGrid;

        foreach( var viewContent in m_contents )
        {
            viewContent.SetAlpha( 0.3f );
        }

        // Enabling the collider lets UITouchInput hit this view and read the grid stored above.
        m_view_collider.gameObject.SetActive( true );

        m_tween_hint.SetHint( hintGrid.can_combine );
    }

    public HINT_GRID GetHintGrid()
    {
        return m_hint_grid;
    }
}
