/*
 * Tracks progress toward four one-way upgrades (dash chain, bullet string, penetration, trample),
 * counting events reported by other code and spawning popups at the given position. Each counter
 * step spawns either a progress popup showing how many remain or, on reaching its threshold, an
 * achievement popup plus a jingle. Reset methods spawn a cancel popup and zero a counter. All
 * spawned prefabs are expected to carry an AchievementCounter component. The public flags expose
 * which upgrades have been earned.
 */
using UnityEngine;

public class AchievementTracker : MonoBehaviour
{
    [SerializeField] private int m_RequiredAmount;
    [SerializeField] private GameObject m_Counter;
    [SerializeField] private GameObject m_Cancel;
    [SerializeField] private GameObject m_Popup;
    [SerializeField] private AudioClip m_AchievementJingle;
    [SerializeField] private float m_JingleVolume;
    /// <summary>
    /// Each upgrade pairs a flag with a counter; once the flag turns true it is never cleared here,
    /// and its counter stops advancing.
    /// </summary>
    private bool m_TeleStringUpgrade = false;
    private int m_TeleStringCounter = 0;

    private bool m_BulletStringUpgrade = false;
    private int m_BulletStringCounter = 0;
    private bool m_TrackBulletString = false;
    [SerializeField] SpriteRenderer[] m_BulletsToSwitch;
    [SerializeField] Sprite m_NewBulletIcon;


    private bool m_PenetrateUpgrade = false;
    private int m_PenetrateCounter = 0;

    private bool m_TrampleUpgrade = false;
    private int m_TrampleCounter = 0;

    public bool TeleString { get { return m_TeleStringUpgrade; } }
    public bool BulletString { get { return m_BulletStringUpgrade; } }
    public bool Penetrate { get { return m_PenetrateUpgrade; } }
    public bool Trample { get { return m_TrampleUpgrade; } }
    // Start is called before the first frame update
    void Start()
    {
        // Every threshold below uses this raised value, so a serialized requirement of 3 becomes
        // 4.
        m_RequiredAmount++;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddTeleString(Vector3 pos)
    {
        if(m_TeleStringUpgrade == false)
        {
            m_TeleStringCounter++;
            // With a serialized requirement of 3 this needs 4 + 1 = 5 consecutive dashes.
            if (m_TeleStringCounter >= m_RequiredAmount + 1)
            {
                m_TeleStringUpgrade = true;
                GameObject go = Instantiate(m_Popup, pos, Quaternion.identity);
                go.GetComponent<AchievementCounter>().Init("Dasher!");
                SFX.instance.PlayFX(m_AchievementJingle, m_JingleVolume);
            }
            else if (m_TeleStringCounter >= 2)
            {
                // Progress shows from the second dash on; with a threshold of 5 and a counter of 2
                // the popup reads 3.
                GameObject go = Instantiate(m_Counter, pos, Quaternion.identity);
                go.GetComponent<AchievementCounter>().Init("Dash Chain", (m_RequiredAmount +1) - m_TeleStringCounter);
            }
        }
    }

    public void ResetTeleString(Vector3 pos)
    {

        // A broken-chain popup appears only when progress popups were already shown, from two
        // dashes up; the counter is zeroed either way.
        if (m_TeleStringUpgrade == false && m_TeleStringCounter > 1)
        {
            GameObject go = Instantiate(m_Cancel, pos, Quaternion.identity);
            go.GetComponent<AchievementCounter>().Init("Dash Chain Broken");
        }
        m_TeleStringCounter = 0;
    }

    public void AddBulletString(Vector3 pos)
    {
        // Hits count only after SetBulletTracking(true) has been called and until the upgrade is
        // earned.
        if (m_TrackBulletString == true && m_BulletStringUpgrade == false)
        {
            m_BulletStringCounter++;
            // This threshold is a fixed 7 and ignores m_RequiredAmount.
            if (m_BulletStringCounter >= 7)
            {
                m_BulletStringUpgrade = true;
                GameObject go = Instantiate(m_Popup, pos, Quaternion.identity);
                go.GetComponent<AchievementCounter>().Init("Eager!");
                SFX.instance.PlayFX(m_AchievementJingle, m_JingleVolume);
                foreach(SpriteRenderer bulletIcon in m_BulletsToSwitch)
                {
                    bulletIcon.sprite = m_NewBulletIcon;
                }
            }
            else if (m_BulletStringCounter >= 1)
            {
                // Because the counter is incremented first, the first hit shows 6 remaining.
                GameObject go = Instantiate(m_Counter, pos, Quaternion.identity);
                go.GetComponent<AchievementCounter>().Init("All or nothing", 7 - m_BulletStringCounter);
            }
        }
    }

    public void ResetBulletString(Vector3 pos, string cancelReason)
    {
        if (m_BulletStringUpgrade == false && m_BulletStringCounter > 0)
        {
            GameObject go = Instantiate(m_Cancel, pos, Quaternion.identity);
            go.GetComponent<AchievementCounter>().Init(cancelReason);
        }
        m_BulletStringCounter = 0;
        // Resetting also switches tracking off, so further hits are ignored until tracking is
        // enabled again.
        m_TrackBulletString = false;
    }

    public void SetBulletTracking(bool track)
    {
        m_TrackBulletString = track;
    }

    public void AddPenetration(Vector3 pos)
    {
        AddUpgradeProgress(ref m_PenetrateUpgrade, ref m_PenetrateCounter, pos, "Penetration!", "Penetrator!");
    }

    public void AddTrample(Vector3 pos)
    {
        AddUpgradeProgress(ref m_TrampleUpgrade, ref m_TrampleCounter, pos, "Trampled!", "Trampler!");
    }

    /// <summary>
    /// Shared by penetration and trample, and the ref parameters update whichever flag and counter
    /// the caller passes. A serialized requirement of 3 (raised to 4) takes 4 hits, and the first
    /// hit shows 3 remaining.
    /// </summary>
    public void AddUpgradeProgress(ref bool upgradeBool, ref int counter, Vector3 pos, string counterString, string achievedString)
    {
        if (upgradeBool == false)
        {
            counter++;
            if (counter >= m_RequiredAmount)
            {
                upgradeBool = true;
                GameObject go = Instantiate(m_Popup, pos, Quaternion.identity);
                go.GetComponent<AchievementCounter>().Init(achievedString);
                SFX.instance.PlayFX(m_AchievementJingle, m_JingleVolume);
            }
            else
            {
                GameObject go = Instantiate(m_Counter, pos, Quaternion.identity);
                go.GetComponent<AchievementCounter>().Init(counterString, m_RequiredAmount - counter);
            }
        }
    }

}
