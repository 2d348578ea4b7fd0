/*
 * Sets the target GameObject active or inactive from a UI button's bool argument.
 */
using UnityEngine;

public class SetObjectActiveButton : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Target;

    public void OnButtonPress(bool on)
    {
        m_Target.SetActive(on);
    }
}
