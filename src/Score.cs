/*
 * Tracks the score, a decaying fractional multiplier and a combo chain, and drives their UI.
 * AddScore raises the multiplier by a bonus scaled by the chain and adds extra × floor(multiplier)
 * × the chain factor. It extends the chain for positive extra and spawns a popup. Update decays
 * the multiplier after a grace period and ends the chain after m_ChainInterval, which also changes
 * the music's high-pass target.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{

    [SerializeField]
    private float m_MultiplierDecaySpeed;

    [SerializeField]
    private float m_MultiplierGracePeriod;
    /// <summary>
    /// Start of the grace period. It is pushed forward whenever the multiplier crosses a whole
    /// number, which delays decay.
    /// </summary>
    private float m_MultiplierLastInceased;

    private long score;

    [SerializeField]
    private Text m_ScoreText;
    [SerializeField]
    private Text m_MultiplierText;
    [SerializeField]
    private Image m_MultiplierRing;

    private int m_Chain;
    [SerializeField]
    private float m_ChainInterval;
    private float m_ChainTime;

    [SerializeField]
    private Text m_ChainText;
    [SerializeField]
    private Image m_ChainRing;

    [SerializeField]
    private GameObject m_NewHighScoreObject;
    private bool m_NewHighScoreCelebrated;

    [SerializeField]
    private GameObject m_AnimObject;
    private Animator anim;

    [SerializeField]
    private ParticleSystem m_MultiplierParticles;

    [SerializeField]
    private AudioClip m_MultiplierBlip;
    [SerializeField]
    private float m_BlipVolume;

    [SerializeField]
    private AudioClip m_MultiplierBlipDown;
    [SerializeField]
    private float m_BlipVolumeDown;

    [SerializeField]
    private GameObject m_ScorePopup;

    private float m_Multiplier;

    public long CurrentScore { get { return score; } }

    // Start is called before the first frame update
    void Start()
    {
        anim = m_AnimObject.GetComponent<Animator>();
        m_Multiplier = 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time > m_MultiplierLastInceased + m_MultiplierGracePeriod)
        {
            // Detects a decay step that drops below an integer. For example, 3.02 decaying at 2/s
            // over 0.016 s reaches 2.988. Setting the grace start to now + grace pauses further
            // decay for two grace periods.
            if(m_Multiplier != 1.0f && Mathf.Floor(m_Multiplier) > Mathf.Floor(m_Multiplier - m_MultiplierDecaySpeed * Time.deltaTime))
            {
                SFX.instance.PlayFX(m_MultiplierBlipDown, m_BlipVolumeDown);
                m_MultiplierLastInceased = Time.time + m_MultiplierGracePeriod;
                anim.SetTrigger("Shake");
            }

            m_Multiplier -= m_MultiplierDecaySpeed * Time.deltaTime;

            if (m_Multiplier < 1.0f)
            {
                m_Multiplier = 1.0f;
            }
        }

        m_MultiplierText.text = Mathf.Floor(m_Multiplier).ToString() + "x";
        // The text shows the whole part and the ring the fraction: 2.75 shows "2x" and a 0.75
        // ring.
        m_MultiplierRing.fillAmount = m_Multiplier - Mathf.Floor(m_Multiplier);

        // The ring drains from 1 to 0 across the interval. During the first 2 seconds after load
        // the chain is reset every frame.
        if (Time.timeSinceLevelLoad > 2.0f && Time.time < m_ChainTime + m_ChainInterval)
        {
            m_ChainRing.fillAmount = Mathf.InverseLerp(m_ChainTime + m_ChainInterval, m_ChainTime, Time.time);
        }
        else
        {
            m_ChainRing.fillAmount = 0.0f;
            m_ChainText.text = string.Empty;
            m_Chain = 0;
            // Outside a chain the music's high-pass target is set to 200, and a new chain sets it
            // to 0.
            GameManager.instance.Music.SetHiPassCutoff(200.0f);
        }
    }

    public void AddScore(long extra, float multiplierBonus, Vector3 deathPoint)
    {
        // The grace start only moves forward, so a future start already set by a crossing is kept.
        if (Time.time > m_MultiplierLastInceased)
        {
            m_MultiplierLastInceased = Time.time;
        }

        // Multiplier 1.8, bonus 0.5 and chain 4 give 1.8 + 0.5 × 1.4 = 2.5. That crosses 2, so
        // particles, a blip and a longer grace follow.
        float newMultiplier = m_Multiplier + multiplierBonus * (1.0f + m_Chain / 10.0f);

        if (Mathf.Floor(m_Multiplier) < Mathf.Floor(newMultiplier))
        {
            m_MultiplierParticles.Play();
            SFX.instance.PlayFX(m_MultiplierBlip, m_BlipVolume);
            m_MultiplierLastInceased += m_MultiplierGracePeriod;
            anim.SetTrigger("Shake");
        }

        m_Multiplier = newMultiplier;

        // Integer arithmetic on the chain before this hit: extra 100, multiplier 2.5 and chain 4
        // give 100 × 2 × 14 / 10 = 280. The division truncates.
        long popupScore = extra * Mathf.FloorToInt(m_Multiplier) * (10 + m_Chain) / 10;
        score += popupScore;
        m_ScoreText.text = score.ToString();

        // Only positive amounts extend the combo and reset its timer.
        if (extra > 0)
        {
            m_Chain++;
            m_ChainTime = Time.time;
            m_ChainText.text = "Combo: " + m_Chain.ToString();
            GameManager.instance.Music.SetHiPassCutoff(0.0f);
        }

        //NEW HIGHSCORE STUFF
        if (m_NewHighScoreCelebrated == false && score > GameManager.instance.HighScore.Score)
        {

            // Celebrated once per Score. The banner is spawned only when a stored high score is
            // non-zero.
            m_NewHighScoreCelebrated = true;

            if(GameManager.instance.HighScore.Score != 0)
            {
                GameObject newHighScore = Instantiate(m_NewHighScoreObject, m_AnimObject.transform.position, Quaternion.identity);
                newHighScore.transform.parent = m_AnimObject.transform.parent;
            }

        }

        //POPUP
        GameObject popup = Instantiate(m_ScorePopup, deathPoint, Quaternion.identity);
        popup.GetComponent<ScorePopup>().Init(popupScore);

    }
}
