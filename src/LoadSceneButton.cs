/*
 * Restores the normal time scale, which game over leaves at 0, before loading the named scene
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneButton : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadSceneAsync(sceneName);
    }
}
