/*
 * Runs the end-of-game sequence after TriggerGameOver: time scale and music pitch fall from 1 to
 * 0, then the end track starts. The camera then pans from where it stood to the field centre while
 * zooming out, and the restart button appears. When the pan ends, the high score is checked and
 * the leaderboard button is shown. All timing uses unscaled time because the sequence itself
 * drives timeScale to 0.
 */
using UnityEngine;


public class GameOver : MonoBehaviour
{
    [SerializeField] float m_SlowDownTime;
    float m_TimeTriggered;
    [SerializeField] AudioClip m_EndMusic;

    [SerializeField] GameObject m_RestartButton;
    [SerializeField] GameObject m_ToggleLeaderboardButton;

    Vector3 m_EndCamPosition;
    float ratio;
    float pullOutRatio;

    public bool IsGameOver => m_Triggered;


    bool m_Triggered;
    bool m_MusicTriggered;
    bool m_HighScoreChecked;
    bool m_NewHighScore;

    // Start is called before the first frame update
    void Start()
    {
        // Resets the time scale, because a previous game over leaves it at 0.
        Time.timeScale = 1;
    }


    // Update is called once per frame
    void Update()
    {
        if (m_Triggered)
        {
            // Falls from 1 at the trigger to 0 after m_SlowDownTime seconds.
            ratio = Mathf.InverseLerp(m_TimeTriggered + m_SlowDownTime, m_TimeTriggered, Time.unscaledTime);
            
            // pullOutRatio goes from 0 to 1 over the next 2 × m_SlowDownTime. E.g. a 1 s slowdown
            // runs it from 1 s to 3 s.
            pullOutRatio = Mathf.InverseLerp(m_TimeTriggered + m_SlowDownTime, m_TimeTriggered + m_SlowDownTime * 3f, Time.unscaledTime);

            if (!m_MusicTriggered)
            {
                Time.timeScale = ratio;
                GameManager.instance.Music.SetPitch(ratio);
            }

            // The end clip is set only once. After that, timeScale is no longer written and stays
            // at 0.
            if (ratio == 0 && !m_MusicTriggered)
            {
                m_MusicTriggered = true;
                GameManager.instance.Music.SetNewClip(m_EndMusic);
            }

            if (pullOutRatio > 0 )
            {
                m_RestartButton.SetActive(true);
            }

            // Runs once, when the pan reaches its end.
            if (pullOutRatio == 1 && !m_HighScoreChecked)
            {
                m_HighScoreChecked = true;
                
                m_NewHighScore = GameManager.instance.HighScore.CheckHighScore(GameManager.instance.ScoreScript.CurrentScore);
                m_ToggleLeaderboardButton.SetActive(true);
                
                GameManager.instance.Dreamlo.Init(m_NewHighScore);
            }

            CameraFollow.instance.transform.position = Vector3.Lerp(m_EndCamPosition, GameManager.instance.Centre, pullOutRatio);
            // The orthographic size doubles, from 5.625 to 11.25, over the pan.
            CameraFollow.instance.cameraComponent.orthographicSize = Mathf.Lerp(5.625f, 11.25f, pullOutRatio);
        }
    }

    public void TriggerGameOver()
    {
        m_TimeTriggered = Time.unscaledTime;
        m_EndCamPosition = CameraFollow.instance.transform.position;
        m_Triggered = true;

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
