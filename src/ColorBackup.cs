using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the colour its object's Graphic or SpriteRenderer had on Awake and puts it back on
/// RecoverColor.
/// </summary>
public class ColorBackup : MonoBehaviour
{
    Color m_originColor;

    void Awake()
    {
        Graphic graphic = GetComponent<Graphic>();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (graphic != null) m_originColor = graphic.color;
        else if (spriteRenderer != null) m_originColor = spriteRenderer.color;
    }

    public void RecoverColor()
    {
        Graphic graphic = GetComponent<Graphic>();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (graphic != null) graphic.color = m_originColor;
        if (spriteRenderer != null) spriteRenderer.color = m_originColor;
    }
}
