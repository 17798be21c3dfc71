/*
 * Shows one entry and acts on its click, branching on itemType in both steps. Initialize sets the
 * sprite and the label. A VideoAds entry shows MenuUIManager's videoAdsPrice, coloured by what
 * AdsManager.CheckAdmobRewardedVideo returns at that moment. A MyGame entry shows the Name of
 * spawnedMyGamesData[indexNo]. A click passes that same price to ShowAdmobRewardedVideoAds with
 * the FreeCoin type, or opens the entry's AndroidMarketUrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinItem : MonoBehaviour
{
    public enum FreeCoinItemType { VideoAds, MyGame }

    public int indexNo;
    public FreeCoinItemType itemType;
    public Sprite itemSprite;

    public Image itemImage;
    public Text itemText;

    public void Initialize()
    {
        itemImage.sprite = itemSprite;

        switch (itemType)
        {
            case FreeCoinItemType.VideoAds:
                itemText.text = MenuUIManager.instance.videoAdsPrice.ToString();
                if (AdsManager.instance.CheckAdmobRewardedVideo())
                {
                    itemText.color = MenuUIManager.instance.videoAdsAvailableColor;
                }
                else
                {
                    itemText.color = MenuUIManager.instance.videoAdsNotAvailableColor;
                }
                break;
            case FreeCoinItemType.MyGame:
                // indexNo must lie inside spawnedMyGamesData, or this line and the click both
                // throw.
                itemText.text = MenuUIManager.instance.spawnedMyGamesData[indexNo].Name;
                break;
        }
    }

    public void ClickItemButton()
    {
        switch (itemType)
        {
            case FreeCoinItemType.VideoAds:
                AdsManager.instance.ShowAdmobRewardedVideoAds(AdsManager.VideoAdType.FreeCoin, MenuUIManager.instance.videoAdsPrice);
                break;
            case FreeCoinItemType.MyGame:
                Application.OpenURL(MenuUIManager.instance.spawnedMyGamesData[indexNo].AndroidMarketUrl);
                break;
        }
    }
}
