/*
 * On Start it passes its version string and itself to the leaderboard component's version check.
 * DisplayUpdateButton then shows the update button with the newer version's name, and
 * OpenItchWebsite opens a fixed web page.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionChecker : MonoBehaviour
{
    [SerializeField]
    private GameObject m_LeaderBoardObject;

    [SerializeField]
    private string m_VersionNumber;

    [SerializeField]
    private GameObject m_UpdateButton;

    [SerializeField]
    private Text m_UpdateText;

    // Start is called before the first frame update
    void Start()
    {
        m_LeaderBoardObject.GetComponent<dreamloLeaderBoard>().InitCheckVersionNumber(m_VersionNumber, this);
    }

    public void DisplayUpdateButton(string newVersion)
    {
        // Underscores become dots, so "1_2_0" shows as "1.2.0 now available."
        m_UpdateText.text = newVersion.Replace("_", ".") + " now available.";
        m_UpdateButton.SetActive(true);
    }

    public void OpenItchWebsite()
    {
        Application.OpenURL("https://gamestudio.example/game");
    }
}
