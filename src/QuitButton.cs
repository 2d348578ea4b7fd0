/*
 * Exposes Application.Quit as a public method for a UI button event.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
