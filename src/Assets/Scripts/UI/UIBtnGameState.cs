/*
 * Button handler whose target state is set in the Inspector. The GameManager's current state
 * decides which GameManager call is made or whether an error is logged.
 */
using UnityEngine;

public class UIBtnGameState : MonoBehaviour
{
    private GameManager m_game_manager;

    [SerializeField]
    private GAME_STATE m_game_state;

    void Start()
    {
        // GameManager is found in Start, so OnClick works only after Start has run.
        m_game_manager = GameObject.FindWithTag("Managers").GetComponent<GameManager>();
    }

    public void OnClick()
    {
        // The current state is read once and compared with the target state for each case.
        GAME_STATE curState = m_game_manager.GetState();

        switch(m_game_state)
        {
            // Both RESULT and STORE go back to the main screen through the same BackToMain call.
            case GAME_STATE.MAIN:

                if (curState == GAME_STATE.RESULT)
                    m_game_manager.BackToMain();
                else if (curState == GAME_STATE.STORE)
                    m_game_manager.BackToMain();
                else if (curState == GAME_STATE.SETTINGS)
                {
                }
                else
                    Debug.LogError("UIBtnGameState Error : toMain");

                break;
            
            // From MAIN the game starts; from RESULT it restarts through a separate call. Any
            // other state logs an error.
            case GAME_STATE.PLAYING:
                
                if (curState == GAME_STATE.MAIN)
                    m_game_manager.GameStart();
                else if (curState == GAME_STATE.RESULT)
                    m_game_manager.GameRestart();
                else
                    Debug.LogError("UIBtnGameState Error : toPlay");

                break;

            case GAME_STATE.STORE:

                // The store opens only from MAIN.
                if (curState == GAME_STATE.MAIN)
                    m_game_manager.MainToStore();
                else
                    Debug.LogError("UIBtnGameState Error : toSkins");

                break;

            case GAME_STATE.SETTINGS:

                if (curState == GAME_STATE.MAIN)
                {
                }
                else if (curState == GAME_STATE.CREDITS)
                {
                }
                else
                    Debug.LogError("UIBtnGameState Error : toSettings");

                break;

            case GAME_STATE.CREDITS:

                if (curState == GAME_STATE.SETTINGS)
                {
                }
                else
                    Debug.LogError("UIBtnGameState Error : toCredits");

                break;
        }
    }

}
