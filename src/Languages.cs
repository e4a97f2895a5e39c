/*
 * Holds one translation: lookup key and the text to display.
 */
using UnityEngine;

public class Languages {

    public string key;
    public string text;
}
