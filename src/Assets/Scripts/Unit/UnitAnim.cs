/*
 * Swaps the SpriteRenderer to a randomly chosen sprite from the list each time the 1-second timer
 * fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UnitAnim : MonoBehaviour
{
    [SerializeField] private List<Sprite> m_sprites;

    private SpriteRenderer m_sprite_render;
    private TimeClick m_time_click_sprite = new TimeClick( 1f );

    void Awake()
    {
        m_sprite_render = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if( m_time_click_sprite.Click(Time.deltaTime) )
        {
            // Integer Random.Range excludes the upper bound, so index spans 0 to Count-1; the list
            // needs at least one sprite.
            int index = UnityEngine.Random.Range( 0, m_sprites.Count );
            m_sprite_render.sprite = m_sprites[ index ];

            m_time_click_sprite.Reset();
        }
    }
}
