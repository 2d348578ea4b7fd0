/*
 * Holds a leaderboard's UI text rows as three parallel arrays of scores, usernames and positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
    [SerializeField] Text[] m_ScoreTexts;
    [SerializeField] Text[] m_UsernameTexts;
    [SerializeField] Text[] m_PositionTexts;

    public Text[] ScoreTexts
    {
        get => m_ScoreTexts;
        set => m_ScoreTexts = value;
    }

    public Text[] UsernameTexts
    {
        get => m_UsernameTexts;
        set => m_UsernameTexts = value;
    }

    public Text[] PositionTexts
    {
        get => m_PositionTexts;
        set => m_PositionTexts = value;
    }

    /// <summary>
    /// Reports only the score array's size, so indexing the other two arrays by it assumes all
    /// three have the same length.
    /// </summary>
    public int Length => m_ScoreTexts.Length;
}
