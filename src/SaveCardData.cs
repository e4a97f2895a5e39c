/*
 * A serializable record of one card: two language identifiers, a level, and icon and picture
 * strings.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SaveCardData {

    public string  languageidentifier;
    public string langueageidentifierHead;
    public int level;
	public string icon;
	public string picture;
}
