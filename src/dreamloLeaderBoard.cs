using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Client of the dreamlo-style leaderboard service. It adds the local best under the username,
/// fills the leaderboard rows, and reads the newest version from the version board.
/// </summary>
public class dreamloLeaderBoard : MonoBehaviour
{
    [SerializeField] string m_ServiceUrl;
    [SerializeField] string m_PrivateCode;
    [SerializeField] string m_PublicCode;
    [SerializeField] string m_VersionPublicCode;
    [SerializeField] Leaderboard m_Leaderboard;

    /// <summary>
    /// Adds the local best when newHighScore is true and a username is set, then fills the rows.
    /// </summary>
    public void Init(bool newHighScore)
    {
        StartCoroutine(AddAndFillRows(newHighScore));
    }

    /// <summary>
    /// The version board's first entry names the newest version, with underscores (1_2_0).
    /// </summary>
    public void InitCheckVersionNumber(string versionNumber, VersionChecker checker)
    {
        StartCoroutine(CheckVersion(versionNumber, checker));
    }

    IEnumerator AddAndFillRows(bool newHighScore)
    {
        LocalHighScore highScore = GameManager.instance.HighScore;
        if (newHighScore && highScore.CheckForUsername())
        {
            UnityWebRequest add = UnityWebRequest.Get(m_ServiceUrl + "/lb/" + m_PrivateCode + "/add/" +
                Uri.EscapeDataString(highScore.UserName) + "/" + highScore.Score.ToString());
            yield return add.SendWebRequest();
            Failed(add);
        }

        UnityWebRequest read = UnityWebRequest.Get(m_ServiceUrl + "/lb/" + m_PublicCode + "/pipe");
        yield return read.SendWebRequest();
        if (!Failed(read))
        {
            string[] entries = Entries(read);
            for (int i = 0; i < entries.Length && i < m_Leaderboard.Length; i++)
            {
                // Each entry is name|score|seconds|text|date|index.
                string[] fields = entries[i].Split('|');
                m_Leaderboard.PositionTexts[i].text = (i + 1).ToString();
                m_Leaderboard.UsernameTexts[i].text = fields[0];
                m_Leaderboard.ScoreTexts[i].text = fields[1];
            }
        }
    }

    IEnumerator CheckVersion(string versionNumber, VersionChecker checker)
    {
        UnityWebRequest read = UnityWebRequest.Get(m_ServiceUrl + "/lb/" + m_VersionPublicCode + "/pipe");
        yield return read.SendWebRequest();
        if (!Failed(read))
        {
            string[] entries = Entries(read);
            string newest = entries.Length > 0 ? entries[0].Split('|')[0] : string.Empty;
            if (newest != string.Empty && newest != versionNumber)
            {
                checker.DisplayUpdateButton(newest);
            }
        }
    }

    string[] Entries(UnityWebRequest request)
    {
        return request.downloadHandler.text.Replace("\r", string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// A failed request prints its error and changes nothing.
    /// </summary>
    bool Failed(UnityWebRequest request)
    {
        if (request.error == null)
        {
            return false;
        }

        print(request.error);
        return true;
    }
}
