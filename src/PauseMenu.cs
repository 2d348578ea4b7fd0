/*
 * Escape flips the pause flag and shows or hides the menu to match. Time.timeScale changes only
 * while the game is not over, so after game over the menu still toggles but time is left alone.
 * RestartGame clears the flag and hides the menu.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject m_MenuObject;

    private bool m_Paused;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            m_Paused = !m_Paused;

            if(GameManager.instance.GameOverScript.IsGameOver == false)
            {
                if(m_Paused)
                {
                    Time.timeScale = 0.0f;
                }
                else
                {
                    Time.timeScale = 1.0f;
                }
            }

            m_MenuObject.SetActive(m_Paused);
        }
    }

    public void RestartGame()
    {
        // After game over the time scale is left as it is. Only the pause state and the menu are
        // reset.
        if (GameManager.instance.GameOverScript.IsGameOver == false)
        {
            Time.timeScale = 1.0f;
        }
            
        m_Paused = false;

        m_MenuObject.SetActive(false);

    }
}
