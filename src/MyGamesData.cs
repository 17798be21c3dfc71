/// <summary>
/// Serializable record whose Name and AndroidMarketUrl FreeCoinItem shows and opens.
/// </summary>
[System.Serializable]
public class MyGamesData
{
    public string Name;
    public int IndexNo;
    public int Visible;
    public string AndroidMarketUrl;
    public string FileName;
    public string IconUrl;
}
