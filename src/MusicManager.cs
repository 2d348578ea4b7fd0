/*
 * Drives the attached AudioSource and AudioHighPassFilter. SetHiPassCutoff records the current
 * cutoff, a target and the time, and Update sweeps the filter from one to the other over 0.1
 * seconds. SetPitch and SetNewClip change playback, and SetNewClip restores the volume captured in
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioHighPassFilter))]

public class MusicManager : MonoBehaviour
{
    private AudioSource aud;
    private AudioHighPassFilter m_HiPass;

    private float m_CutoffChangeTime;
    private float m_CutoffStart;
    private float m_CutoffTarget;

    private float m_StartVolume;

    private float ratio;

    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
        m_HiPass = GetComponent<AudioHighPassFilter>();
        // Captured once so that SetNewClip can bring the volume back after SetPitch(0) has muted
        // it.
        m_StartVolume = aud.volume;
    }

    // Update is called once per frame
    void Update()
    {
        // InverseLerp clamps to 0..1. With a call at t=5.00, t=5.05 gives 0.5, so the cutoff is
        // halfway, and from t=5.10 on it holds at the target.
        ratio = Mathf.InverseLerp(m_CutoffChangeTime, m_CutoffChangeTime + 0.1f, Time.time);

        m_HiPass.cutoffFrequency = Mathf.Lerp(m_CutoffStart, m_CutoffTarget, ratio);
    }

    public void SetHiPassCutoff(float cutoff)
    {
        m_CutoffChangeTime = Time.time;
        // Starting from the filter's present value lets a new call made mid-sweep continue from
        // where the cutoff is instead of jumping.
        m_CutoffStart = m_HiPass.cutoffFrequency;
        m_CutoffTarget = cutoff;
    }

    public void SetPitch(float pitch)
    {
        aud.pitch = pitch;

        // A pitch of zero also mutes the source, and the volume stays at zero until SetNewClip
        // restores it.
        if(pitch == 0.0f)
        {
            aud.volume = 0.0f;
        }
    }

    public void SetNewClip(AudioClip clip)
    {
        aud.clip = clip;
        aud.volume = m_StartVolume;
        aud.pitch = 1.0f;
        aud.Play();
    }
}
