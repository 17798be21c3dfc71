/*
 * Shows one day of the daily bonus, with its reward and a claim button that is visible only when
 * active. Claiming adds the coins, moves the stored day forward, records today's date and closes
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusItem : MonoBehaviour
{
    public int index;
    public int price;
    public bool active;

    public Text dayText;
    public Text priceText;
    public GameObject claimButton;

    public void Initialize()
    {
        dayText.text = string.Format(MenuUIManager.instance.dailyBonusDayTextFormat, index);
        priceText.text = price.ToString();
        claimButton.SetActive(active);
    }

    public void ClickClaimButton()
    {
        ZPlayerPrefs.SetInt("Coin", ZPlayerPrefs.GetInt("Coin") + price);

        var nextDayValue = index + 1;
        // The day wraps past the last spawned item. With seven items, claiming day 7 stores day 1.
        if (nextDayValue > MenuUIManager.instance.spawnedDailyBonusItems.Count)
        {
            nextDayValue = 1;
        }
        PlayerPrefs.SetInt("CurrentDayValue", nextDayValue);
        PlayerPrefs.SetString("LastPlayedTime", System.Convert.ToString(System.DateTime.Today));

        MenuUIManager.instance.UpdateCoinText();
        MenuUIManager.instance.ExitDailyBonusPanel();
    }
}
