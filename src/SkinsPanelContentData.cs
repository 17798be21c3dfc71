/// <summary>
/// Serializable wrapper around one array of ItemInShop entries.
/// </summary>
[System.Serializable]
public class SkinsPanelContentData
{
    public ItemInShop[] skinItems;
}
