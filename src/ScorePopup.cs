/*
 * Shows a score number and flashes its text between two colours every m_ColorInterval seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePopup : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private Color m_ColorOne;
    [SerializeField]
    private Color m_ColorTwo;

    [SerializeField]
    private float m_ColorInterval;
    private float m_ColorLastSwapped;

    private bool m_One;

    // Update is called once per frame
    void Update()
    {
        // The check uses Time.time, so the colours do not swap while the time scale is zero and
        // the first swap comes on the first frame past the interval.
        if (Time.time > m_ColorLastSwapped + m_ColorInterval)
        {
            m_ColorLastSwapped = Time.time;
            m_One = !m_One;

            m_Text.color = m_One ? m_ColorOne : m_ColorTwo;
        }
    }

    public void Init(long score)
    {
        m_Text.text = score.ToString();
    }

    public void Init(long score, string suffix)
    {
        // suffix is appended directly, with no separator.
        m_Text.text = score.ToString() + suffix;
    }
}
