/*
 * Scene singleton through which other scripts reach the player, the field centre and shared
 * components. Awake caches Score, GameOver, LocalHighScore and AchievementTracker from this
 * GameObject, and the music and dreamloLeaderBoard components from the referenced objects, so they
 * are set before any Start reads them.
 */
using UnityEngine;


public class GameManager : MonoBehaviour
{
    public static GameManager instance;


    [SerializeField] Transform m_FieldCentre;
    [SerializeField] GameObject m_Player;
    Score m_Score;

    [SerializeField] GameObject m_MusicPlayer;
    MusicManager m_Music;

    GameOver m_GameOver;

    LocalHighScore m_HighScore;
    AchievementTracker m_Achievements;

    [SerializeField] GameObject m_DreamloObject;
    dreamloLeaderBoard m_Dreamlo;

    public Vector3 Centre => m_FieldCentre.position;
    

    /// <summary>
    /// Movement assigns this in its Start; until then it holds the serialized value.
    /// </summary>
    public GameObject Player
    {
        get => m_Player;
        set => m_Player = value;
    }

    public Score ScoreScript => m_Score;
    public MusicManager Music => m_Music;
    
    public GameOver GameOverScript => m_GameOver;
    public LocalHighScore HighScore => m_HighScore;

    public AchievementTracker Achievements => m_Achievements;

    public dreamloLeaderBoard Dreamlo => m_Dreamlo;
    

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(this.gameObject);
        }

        m_Score = GetComponent<Score>();
        m_Music = m_MusicPlayer.GetComponent<MusicManager>();
        m_GameOver = GetComponent<GameOver>();
        m_HighScore = GetComponent<LocalHighScore>();
        m_Achievements = GetComponent<AchievementTracker>();
        m_Dreamlo = m_DreamloObject.GetComponent<dreamloLeaderBoard>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
