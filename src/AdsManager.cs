/*
 * Keeps a single instance that wraps AdNetwork. It initializes the network with the stored app id
 * and shows an interstitial after any long round or every second round. When a rewarded video
 * completes, it adds the given coins to the stored balance and reports to the in-game or menu UI
 * depending on the ad type.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    public enum VideoAdType
    {
        EndGame,
        FreeCoin
    }

    [SerializeField]
    private string adsAppID;

    private int roundCount;

    public AdsManager()
    {
        // Only the first constructed instance becomes the singleton. Later ones are left out of
        // it.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Initialize()
    {
        AdNetwork.Initialize(adsAppID);
    }

    public void CheckAdProperties(bool isLongRound)
    {
        roundCount++;
        // Counting rounds 1, 2, 3 and 4, a short round shows an interstitial only after rounds 2
        // and 4, while a long round always shows one.
        if (isLongRound || roundCount % 2 == 0)
        {
            AdNetwork.ShowInterstitial();
        }
    }

    public bool CheckAdmobRewardedVideo()
    {
        return AdNetwork.IsRewardedVideoReady();
    }

    public void ShowAdmobRewardedVideoAds(VideoAdType type, int coin)
    {
        AdNetwork.ShowRewardedVideo(delegate
        {
            // The coins are added only inside the completion callback, so the balance changes only
            // when the network calls back.
            ZPlayerPrefs.SetInt("Coin", ZPlayerPrefs.GetInt("Coin") + coin);
            MenuUIManager.instance.UpdateCoinText();
            switch (type)
            {
                case VideoAdType.EndGame:
                    InGameUIManager.instance.SuccessVideoAds();
                    break;
                case VideoAdType.FreeCoin:
                    MenuUIManager.instance.ShowEarnCoinPanel(coin);
                    break;
            }
        });
    }
}
