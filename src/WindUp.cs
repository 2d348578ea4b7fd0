using UnityEngine;

/// <summary>
/// This behaviour does no work at start or per frame.
/// </summary>
public class WindUp : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
