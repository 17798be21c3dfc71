/*
 * Serializable holder of a Font with its name, showing index and price.
 */
using UnityEngine;

[System.Serializable]
public class FontItemData
{
    public string fontName;
    public int fontShowingIndex;
    public int fontPrice;
    public Font fontValue;
}
