/// <summary>
/// Serializable wrapper around an array of FreeCoinItem components.
/// </summary>
[System.Serializable]
public class FreeCoinPanelContentData
{
    public FreeCoinItem[] freeCoinItem;
}
