/*
 * Makes the GridLayoutGroup cells square, with a side equal to the RectTransform width divided by
 * col_count.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicGrid : MonoBehaviour
{
    public int col_count = 0;

    void Start()
    {
        RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
        GridLayoutGroup gridLayoutGroup = this.gameObject.GetComponent<GridLayoutGroup>();

        // Example: a width of 600 and col_count 6 give 100×100 cells.
        float cellSize = rectTransform.rect.width / col_count;

        gridLayoutGroup.cellSize = new Vector2(cellSize, cellSize);
    }

}
