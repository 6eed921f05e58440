/*
 * Button handler that fetches GameCenterManager from the Managers-tagged object at Start and opens
 * Game Center on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameCenterShow : MonoBehaviour
{
    private GameCenterManager m_game_center_manager;

    void Start()
    {
        m_game_center_manager = GameObject.FindWithTag("Managers").GetComponent<GameCenterManager>();
    }

    public void OnClick()
    {
        m_game_center_manager.ShowGameCenter();
    }
}
