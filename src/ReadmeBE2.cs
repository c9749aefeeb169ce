/*
 * A ScriptableObject asset that holds readme content: an icon, a title and sections with heading,
 * text and link.
 */
using UnityEngine;

public class ReadmeBE2 : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [System.Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
