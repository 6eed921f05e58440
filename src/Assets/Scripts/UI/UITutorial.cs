/*
 * Shows the tutorial panel whenever PPAPManager reports it is needed, checked each frame; the OK
 * handler clears that flag, so the panel hides on the next Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour
{
    public GameObject tutorial_go;

    private PPAPManager m_ppap_manager;

    void Awake()
    {
        m_ppap_manager = GameObject.FindWithTag("Managers").GetComponent<PPAPManager>();
    }

    void Update()
    {
        tutorial_go.SetActive( m_ppap_manager.IsNeedShowTutorial() );
    }

    public void OnTutorialOK()
    {
        m_ppap_manager.SetNeedShowTutorial( false );
    }
}
