/*
 * Serializable plain record bundling a knife's name, showing index, price and sprite.
 */
using UnityEngine;

[System.Serializable]
public class KnifeItemData
{
    public string knifeName;
    public int knifeShowingIndex;
    public int knifePrice;
    public Sprite knifeSprite;
}
