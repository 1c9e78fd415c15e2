/*
 * Fills a UI Text with LocalizationText.GetText(idKey) at Start; calling SetText again refreshes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocal : MonoBehaviour
{
    public Text text;
    public string idKey;

    void Start()
    {
        SetText();
    }

    public void SetText()
    {
        text.text = LocalizationText.GetText(idKey);
    }
}
