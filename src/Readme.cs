/*
 * A data asset holding an icon, a title and sections, each with heading, text, link text and url.
 */
using System;
using UnityEngine;


public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
