using UnityEngine;
using UnityEngine.UI;

public class AchievementCounter : MonoBehaviour
{
    [SerializeField] private Text m_Number;
    [SerializeField] private Text m_Message;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Init(string message, int number)
    {
        m_Number.text = number.ToString();
        m_Message.text = message;
    }

    /// <summary>
    /// Used for messages without a count; the number text may be unassigned here, unlike in the
    /// two-argument overload.
    /// </summary>
    public void Init(string message)
    {
        m_Message.text = message;
        if(m_Number)
        {
            m_Number.text = string.Empty;
        }
    }
}
