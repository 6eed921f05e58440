/*
 * Holds the renderers for one unit variant, keyed by type and coin flag, and lets UnitView set
 * their sorting layer, opacity and pen sprites. Awake resolves the two sorting layer IDs by name
 * and looks up DataManager, so the LAYER fields and the pen lookup work only once Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewContent : MonoBehaviour
{
    public UNIT_TYPE unit_type;
    public bool has_coin;

    public List<SpriteRenderer> sprite_renderers;
    public SpriteRenderer bg_sprite_render;
    public SpriteRenderer emotion_sprite_render;

    public int LAYER_UNIT;
    public int LAYER_UNIT_COMBINE;

    private DataManager m_data_manager;

    void Awake()
    {
        LAYER_UNIT = SortingLayer.NameToID( "Unit" );
        LAYER_UNIT_COMBINE = SortingLayer.NameToID( "UnitCombine" );

        SetLayer( LAYER_UNIT );

        m_data_manager = GameObject.Find("Managers").GetComponent<DataManager>();
    }

    public void SetLayer( int layer )
    {
        foreach( var spriteRenderer in sprite_renderers )
        {
            spriteRenderer.sortingLayerID = layer;
        }

        if( bg_sprite_render != null )
        {
            bg_sprite_render.sortingLayerID = layer;
        }
    }

    public void SetAlpha( float alpha )
    {
        // Every listed renderer is set to white at the given alpha, replacing any tint, while the
        // background keeps its RGB and takes only the alpha.
        var color = new Color( 1,1,1, alpha );

        foreach( var spriteRenderer in sprite_renderers )
        {
            spriteRenderer.color = color;

            // The emotion sprite is capped at 0.5 alpha: 1 gives 0.5 and 0.3 stays 0.3. color.a is
            // then restored for the renderers that follow.
            if( emotion_sprite_render == spriteRenderer )
            {
                color.a = Mathf.Min( 0.5f, color.a );
                spriteRenderer.color = color;
                color.a = alpha;
            }
        }

        if( bg_sprite_render != null )
        {
            var bgColor = bg_sprite_render.color;
            bgColor.a = alpha;

            bg_sprite_render.color = bgColor;
        }
    }

    public void SetPenIndex( int penIndex0, int penIndex1 )
    {
        var penData0 = m_data_manager.GetPenSprite( penIndex0 );
        var penData1 = m_data_manager.GetPenSprite( penIndex1 );

        // Each type uses fixed renderer slots: PEN uses slot 0, both fruit pens use slot 1, and
        // PPAP uses slots 2 and 3 for its two pens; other types leave sprites unchanged.
        if( unit_type == UNIT_TYPE.PEN ) 
        {
            sprite_renderers[0].sprite = penData0.pen_sprite_01;
        }
        else if( unit_type == UNIT_TYPE.APPLE_PEN )
        {
            sprite_renderers[1].sprite = penData0.pen_sprite_01;
        }
        else if( unit_type == UNIT_TYPE.PINEAPPLE_PEN )
        {
            sprite_renderers[1].sprite = penData0.pen_sprite_01;
        }
        else if( unit_type == UNIT_TYPE.PPAP )
        {
            sprite_renderers[2].sprite = penData0.pen_sprite_01;
            sprite_renderers[3].sprite = penData1.pen_sprite_01;
        }
    }

    public void SetBGRotate()
    {
    }
}
