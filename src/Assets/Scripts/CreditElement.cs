/*
 * Holds the text and timing values for one credits entry; the constructor sets offsetY to 0
 * instead of the field's 0.5f initializer.
 */
using UnityEngine;

public class CreditElement
{
    public string headerText;
    public string bodyText;
    public string categoryText;

    public float spawnGap = 80;
    public float timeScale = 0.5f;
    public float offsetY = 0.5f;

    public CreditElement()
    {
        spawnGap = 80;
        headerText = null;
        bodyText = null;
        categoryText = null;
        timeScale = 0.5f;
        offsetY = 0;
    }
}
