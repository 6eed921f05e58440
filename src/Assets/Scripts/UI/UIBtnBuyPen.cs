/*
 * Button handler that asks DataManager to unlock the pen at pen_index, which is set for each
 * button.
 */
using UnityEngine;

public class UIBtnBuyPen : MonoBehaviour
{
    private DataManager m_data_manager;
    public int pen_index = 0;

    private void Awake()
    {
        m_data_manager = GameObject.FindWithTag("Managers").GetComponent<DataManager>();
    }

    public void OnClick()
    {
        m_data_manager.UnlockPen(pen_index);
    }
}
