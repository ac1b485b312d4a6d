/*
 * Sets the text of the assigned TextMeshPro component.
 */
using TMPro;
using UnityEngine;

public class SetTmpText : MonoBehaviour
{
    public TextMeshPro tmpComponent;
    public void SetText(string value)
    {
        tmpComponent.text = value;
    }
}
