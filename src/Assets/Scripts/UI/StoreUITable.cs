/*
 * Keeps the store's pen slots in step with DataManager. On Start and whenever DataManager fires
 * its data-changed callback, slot i is filled with the pen data and sprite at index i.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreUITable : MonoBehaviour
{
    private DataManager m_data_manager;
    [SerializeField]
    private List<UIStorePen> m_pens;

    private void Awake()
    {
        m_data_manager = GameObject.FindWithTag("Managers").GetComponent<DataManager>();
        // The callback is registered in Awake so that changes made before Start also refresh the
        // slots.
        m_data_manager.AddDataChangedCallback(DataChangedCallback);
    }

    private void Start()
    {
        ResetPens();
    }

    private void DataChangedCallback()
    {
        ResetPens();
    }

    private void ResetPens()
    {
        // The number of slots in m_pens sets how many pen indices are read.
        for(int i = 0; i < m_pens.Count; ++i)
        {
            PenData penData = m_data_manager.GetPenData(i);
            PenSpriteData penSpriteData = m_data_manager.GetPenSprite(i);

            m_pens[i].SetPenData(penData, penSpriteData);
        }
    }
}
