/*
 * Inspector-filled list of help entries, each a texture path plus a localization key.
 */
using UnityEngine;

[System.Serializable]
public class HelpInfo
{
    public string texPath;
    public string locallizationMark;
}

public class HelpConfig : MonoBehaviour
{
    public HelpInfo[] m_helpInfo;
}
