/*
 * Writes a score into a Text every frame by polling rather than reacting to changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScore : MonoBehaviour
{
    [SerializeField] private Text m_text;
    [SerializeField] private bool m_is_max;

    private PPAPManager m_ppap_manager;
    private DataManager m_data_manager;

    void Awake()
    {
        m_ppap_manager = GameObject.FindWithTag("Managers").GetComponent<PPAPManager>();
        m_data_manager = GameObject.FindWithTag("Managers").GetComponent<DataManager>();
    }

    void Start()
    {
        
    }

    void Update()
    {
        // m_is_max picks the source: false shows PPAPManager's current score, and true shows the
        // score held by DataManager.
        if( m_is_max == false )
        {
            m_text.text = m_ppap_manager.GetPPAPScore().ToString();
        }
        else
        {
            m_text.text = m_data_manager.GetPPAPScore().ToString();
        }
    }
}
