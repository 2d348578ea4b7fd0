/*
 * Flips m_On, sets every listed object to match it, and labels the button "Hide" or "Show"
 * followed by m_StringRoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleObjectsButton : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_ToToggle;

    [SerializeField]
    private Text m_ButtonText;

    [SerializeField]
    private string m_StringRoot;
    [SerializeField]
    private bool m_On;

    public void Toggle()
    {
        m_On = !m_On;

        foreach(GameObject g in m_ToToggle)
        {
            g.SetActive(m_On);
        }

        m_ButtonText.text = m_On ? "Hide " + m_StringRoot : "Show " + m_StringRoot;
    }
}
