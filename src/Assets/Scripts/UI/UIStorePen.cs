/*
 * Fills one store entry. The buy button gets the pen index and shows only while the pen is locked,
 * and the sprite and cost text come from the data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStorePen : MonoBehaviour
{
    public UIBtnBuyPen btn_buy_pen;

    public Image pen_image;
    public Text cost_text;

    public void SetPenData( PenData penData, PenSpriteData spriteData )
    {
        btn_buy_pen.pen_index = penData.pen_index;
        btn_buy_pen.gameObject.SetActive( penData.is_lock );

        pen_image.sprite = spriteData.pen_sprite_01;
        cost_text.text = "x "+penData.pen_cost;
    }
}
