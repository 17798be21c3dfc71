/*
 * Serializable holder of a skin Sprite with its name, showing index and price.
 */
using UnityEngine;

[System.Serializable]
public class SkinItemData
{
    public string skinName;
    public int skinShowingIndex;
    public int skinPrice;
    public Sprite skinSprite;
}
