using UnityEngine;
using UnityEngine.UI;

public class MouseStuff : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Unlocking alone does not show a cursor hidden earlier.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

}
