/*
 * Runs one entry in a shop list of skins, fonts or knives: it shows whether the entry is locked or
 * owned, and it handles buying and choosing it. An item counts as owned when its PlayerPrefs int,
 * keyed by the item name, is nonzero. The chosen item is kept under UsedSkin, UsedFont or
 * UsedKnife, and the coin balance is kept in ZPlayerPrefs under Coin. Initialize builds the view
 * from those keys. The click handlers write the keys and then ask MenuUIManager to refresh the
 * matching panel. Skins also carry a palette colour, tracked in currentColorIndex and saved under
 * the skin name plus Color, while FreeCoin entries fall through every per-type branch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemInShop : MonoBehaviour
{
    /// <summary>
    /// Position of this skin's colour in GameManager.instance.inGameObjectColors; only skin entries
    /// use it, and ClickColorArrow keeps it inside the palette bounds.
    /// </summary>
    private int currentColorIndex;

    public enum ItemType { Skin, Font, FreeCoin, Knife }
    /// <summary>
    /// These values are cast to and from int. ClickBuyButton takes the int, where 0 means Coin.
    /// Initialize maps items at showing index 1 to 4 onto purchase indices 3 to 6, Facebook through
    /// Twitter.
    /// </summary>
    public enum PurchaseType { Coin, GooglePlayStore, AppStore, Facebook, Youtube, Instagram, Twitter, Length}

    /// <summary>
    /// Selects which data field, preview and preference key the methods below read and write.
    /// </summary>
    public ItemType itemType;

    public SkinItemData skinItemData;
    public KnifeItemData knifeItemData;
    public FontItemData fontItemData;

    public Image skinImage;
    public Image knifeImage;
    public Image playerBodyImage;
    public Text fontText;
    
    public Text coinText;
    public Text numberText;
    public Image lockImage;
    public Image colorPreview;
    public Button buyButton;
    public Button customBuyButton;
    public Button backgroundButton;
    /// <summary>
    /// Normal tint of the buy button; BuyErrorAnimation switches to buyErrorColor and then restores
    /// this one.
    /// </summary>
    public Color buyDefaultColor;
    public Color buyErrorColor;
    public GameObject colorPanel;

    /// <summary>
    /// Tints the buy button with the error colour and makes it and the open panel's exit button
    /// non-interactable for 1.25 seconds, then restores both. FreeCoin and any unmatched type fall
    /// back to the skins panel exit button.
    /// </summary>
    private IEnumerator BuyErrorAnimation()
    {
        Button mExitButton;
        switch (itemType)
        {
            case ItemType.Skin:
                mExitButton = MenuUIManager.instance.skinsPanelExitButton;
                break;
            case ItemType.Font:
                mExitButton = MenuUIManager.instance.fontPanelExitButton;
                break;
            case ItemType.FreeCoin:
                mExitButton = MenuUIManager.instance.skinsPanelExitButton;
                break;
            case ItemType.Knife:
                mExitButton = MenuUIManager.instance.knifePanelExitButton;
                break;
            default:
                mExitButton = MenuUIManager.instance.skinsPanelExitButton;
                break;
        }

        mExitButton.interactable = false;
        buyButton.image.color = buyErrorColor;
        buyButton.interactable = false;
        yield return new WaitForSeconds(1.25f);
        buyButton.image.color = buyDefaultColor;
        buyButton.interactable = true;
        mExitButton.interactable = true;
    }

    /// <summary>
    /// Applies the palette colour at currentColorIndex to both the swatch and the body preview; the
    /// index must already be inside the palette.
    /// </summary>
    private void CheckSkinColor()
    {
        Color mColor = GameManager.instance.inGameObjectColors[currentColorIndex];
        colorPreview.color = mColor;
        playerBodyImage.color = mColor;
    }

    /// <summary>
    /// Saves the chosen palette colour under the skin name followed by Color, which is the same key
    /// GetCurrentColorIndex reads back.
    /// </summary>
    private void SetSkinColorPrefs()
    {
        string mPrefName = skinItemData.skinName + "Color";
        Color mColor = GameManager.instance.inGameObjectColors[currentColorIndex];
        PlayerPrefsX.SetColor(mPrefName, mColor);
    }

    /// <summary>
    /// Finds this skin's saved colour in the palette by exact Color equality and returns 0 when the
    /// colour is not there.
    /// </summary>
    private int GetCurrentColorIndex()
    {
        int mColorIndex = 0;

        string mColorPrefName = skinItemData.skinName + "Color";

        // A saved value equal to Color.clear counts as no choice yet. A random palette colour is
        // stored first, so a skin without a saved choice starts with one of the palette colours.
        if(PlayerPrefsX.GetColor(mColorPrefName) == Color.clear)
        {
            PlayerPrefsX.SetColor(mColorPrefName, GameManager.instance.inGameObjectColors[Random.Range(0, GameManager.instance.inGameObjectColors.Length)]);
        }

        Color mCurrentColor = PlayerPrefsX.GetColor(mColorPrefName);

        // Linear scan where the first match wins, so duplicate palette colours resolve to the
        // lower index. Example: with a palette of 5 and a saved colour equal to entry 3, the
        // method returns 3.
        for (int i = 0; i < GameManager.instance.inGameObjectColors.Length; i++)
        {
            if(GameManager.instance.inGameObjectColors[i] == mCurrentColor)
            {
                mColorIndex = i;
                break;
            }
        }

        return mColorIndex;
    }

    /// <summary>
    /// Rebuilds the entry from saved preferences. A locked item shows the lock, the price and the
    /// buy button, and its background cannot be clicked. An owned item hides both buy buttons and
    /// makes the background clickable, and the item in use gets the stronger tint. A locked item
    /// may then have its coin button swapped for a social one.
    /// </summary>
    public void Initialize()
    {
        // Both tints keep the background's current RGB and change only the alpha: 0.8 for the item
        // in use and 0.3 for every other item, locked ones included.
        Color mOpacityColor = backgroundButton.image.color;
        mOpacityColor.a = 0.8f;

        Color mFullColor = backgroundButton.image.color;
        mFullColor.a = 0.3f;

        // Stays 0 for FreeCoin, so those entries never match the social-unlock loop below.
        int mItemIndex = 0;

        switch (itemType)
        {
            case ItemType.Skin:
                // PlayerPrefs.GetInt returns 0 for a missing key, so an item that was never bought
                // reads as locked; any nonzero value, such as the 1 written by ClickBuyButton,
                // means owned.
                if(PlayerPrefs.GetInt(skinItemData.skinName) == 0)
                {
                    lockImage.gameObject.SetActive(true);
                    buyButton.gameObject.SetActive(true);
                    colorPanel.SetActive(false);
                    // A locked skin still previews its colour, but colorPanel stays hidden, so its
                    // colour cannot be stepped before it is bought.
                    currentColorIndex = GetCurrentColorIndex();
                    CheckSkinColor();
                    coinText.text = skinItemData.skinPrice.ToString();

                    backgroundButton.image.color = mFullColor;
                    backgroundButton.interactable = false;
                    buyButton.image.color = buyDefaultColor;
                    buyButton.interactable = true;
                }
                else
                {
                    lockImage.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(false);
                    customBuyButton.gameObject.SetActive(false);
                    currentColorIndex = GetCurrentColorIndex();
                    CheckSkinColor();

                    backgroundButton.interactable = true;

                    // Only the skin in use shows the colour panel, so the colour arrows act on the
                    // selected skin.
                    if (PlayerPrefs.GetString("UsedSkin") == skinItemData.skinName)
                    {
                        backgroundButton.image.color = mOpacityColor;
                        colorPanel.SetActive(true);
                    }
                    else
                    {
                        backgroundButton.image.color = mFullColor;
                        colorPanel.SetActive(false);
                    }
                }
                // The label is one-based while skinShowingIndex is zero-based: index 0 shows 1.
                numberText.text = (skinItemData.skinShowingIndex + 1).ToString();
                mItemIndex = skinItemData.skinShowingIndex;
                break;
            case ItemType.Font:
                // Same locked and owned layout as skins, without any colour handling.
                if(PlayerPrefs.GetInt(fontItemData.fontName) == 0)
                {
                    lockImage.gameObject.SetActive(true);
                    buyButton.gameObject.SetActive(true);
                    coinText.text = fontItemData.fontPrice.ToString();

                    backgroundButton.image.color = mFullColor;
                    backgroundButton.interactable = false;
                    buyButton.image.color = buyDefaultColor;
                    buyButton.interactable = true;
                }
                else
                {
                    lockImage.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(false);
                    customBuyButton.gameObject.SetActive(false);

                    backgroundButton.interactable = true;

                    if (PlayerPrefs.GetString("UsedFont") == fontItemData.fontName)
                    {
                        backgroundButton.image.color = mOpacityColor;
                    }
                    else
                    {
                        backgroundButton.image.color = mFullColor;
                    }
                }
                numberText.text = (fontItemData.fontShowingIndex + 1).ToString();
                mItemIndex = fontItemData.fontShowingIndex;
                break;
            case ItemType.FreeCoin:
                break;
            case ItemType.Knife:
                // Same pattern as fonts, keyed by the knife name and UsedKnife.
                if (PlayerPrefs.GetInt(knifeItemData.knifeName) == 0)
                {
                    lockImage.gameObject.SetActive(true);
                    buyButton.gameObject.SetActive(true);
                    coinText.text = knifeItemData.knifePrice.ToString();

                    backgroundButton.image.color = mFullColor;
                    backgroundButton.interactable = false;
                    buyButton.image.color = buyDefaultColor;
                    buyButton.interactable = true;
                }
                else
                {
                    lockImage.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(false);
                    customBuyButton.gameObject.SetActive(false);

                    backgroundButton.interactable = true;

                    if (PlayerPrefs.GetString("UsedKnife") == knifeItemData.knifeName)
                    {
                        backgroundButton.image.color = mOpacityColor;
                    }
                    else
                    {
                        backgroundButton.image.color = mFullColor;
                    }
                }
                numberText.text = (knifeItemData.knifeShowingIndex + 1).ToString();
                mItemIndex = knifeItemData.knifeShowingIndex;
                break;
            default:
                break;
        }

        // This is true only when the buy button was just activated for a locked item and its
        // parents are active as well. Owned items, and entries whose parents are inactive at this
        // moment, skip the social swap.
        if(buyButton.gameObject.activeInHierarchy)
        {
            // i runs from 1 to 6, but only the i equal to mItemIndex acts, and only cases 1 to 4
            // have a branch. Example: showing index 2 gives purchase index 4 (Youtube), the
            // Youtube sprite and a number label of 3.
            for (int i = 1; i <= (int)PurchaseType.Twitter; i++)
            {
                if (mItemIndex == i)
                {
                    switch (i)
                    {
                        case 1:
                            {
                                int mPurchaseTypeIndex = i + 2;
                                buyButton.gameObject.SetActive(false);
                                customBuyButton.gameObject.SetActive(true);
                                // Clearing first stops repeated Initialize calls from stacking
                                // handlers. mPurchaseTypeIndex is a local in this block, so the
                                // lambda captures its own value and not the shared loop variable
                                // i.
                                customBuyButton.onClick.RemoveAllListeners();
                                customBuyButton.image.sprite = MenuUIManager.instance.facebookSprite;
                                customBuyButton.onClick.AddListener(() => { ClickBuyButton(mPurchaseTypeIndex); });
                            }
                            break;
                        case 2:
                            {
                                int mPurchaseTypeIndex = i + 2;
                                buyButton.gameObject.SetActive(false);
                                customBuyButton.gameObject.SetActive(true);
                                customBuyButton.onClick.RemoveAllListeners();
                                customBuyButton.image.sprite = MenuUIManager.instance.youtubeSprite;
                                customBuyButton.onClick.AddListener(() => { ClickBuyButton(mPurchaseTypeIndex); });
                            }
                            break;
                        case 3:
                            {
                                int mPurchaseTypeIndex = i + 2;
                                buyButton.gameObject.SetActive(false);
                                customBuyButton.gameObject.SetActive(true);
                                customBuyButton.onClick.RemoveAllListeners();
                                customBuyButton.image.sprite = MenuUIManager.instance.instagramSprite;
                                customBuyButton.onClick.AddListener(() => { ClickBuyButton(mPurchaseTypeIndex); });
                            }
                            break;
                        case 4:
                            {
                                int mPurchaseTypeIndex = i + 2;
                                buyButton.gameObject.SetActive(false);
                                customBuyButton.gameObject.SetActive(true);
                                customBuyButton.onClick.RemoveAllListeners();
                                customBuyButton.image.sprite = MenuUIManager.instance.twitterSprite;
                                customBuyButton.onClick.AddListener(() => { ClickBuyButton(mPurchaseTypeIndex); });
                            }
                            break;
                        default:
                            break;
                    }
                } 
            }
        }
    }

    /// <summary>
    /// Handles coin purchases and link unlocks. With purchaseIndex 0 (Coin), the saved balance is
    /// checked against the price: enough coins deducts the price, marks the item owned and in use,
    /// and refreshes the coin text and the panel, while too few plays BuyErrorAnimation. Any other
    /// index marks the item owned and in use without a coin check and then opens the matching link.
    /// </summary>
    public void ClickBuyButton(int purchaseIndex)
    {
        // The balance goes through ZPlayerPrefs, while ownership and selection are written through
        // PlayerPrefs.
        int mCurrentCoin = ZPlayerPrefs.GetInt("Coin");

        switch (itemType)
        {
            case ItemType.Skin:
                if ((PurchaseType)purchaseIndex == PurchaseType.Coin)
                {
                    // Example: 120 coins and a price of 100 leaves 20 saved; a balance equal to
                    // the price is enough and leaves 0.
                    if (mCurrentCoin >= skinItemData.skinPrice)
                    {
                        mCurrentCoin -= skinItemData.skinPrice;
                        ZPlayerPrefs.SetInt("Coin", mCurrentCoin);

                        PlayerPrefs.SetInt(skinItemData.skinName, 1);
                        PlayerPrefs.SetString("UsedSkin", skinItemData.skinName);

                        MenuUIManager.instance.UpdateCoinText();
                        MenuUIManager.instance.CheckSkinItems();
                    }
                    else
                    {
                        StartCoroutine(BuyErrorAnimation());
                    }
                }
                else
                {
                    PlayerPrefs.SetInt(skinItemData.skinName, 1);
                    PlayerPrefs.SetString("UsedSkin", skinItemData.skinName);

                    MenuUIManager.instance.CheckSkinItems();
                }
                break;
            case ItemType.Font:
                if ((PurchaseType)purchaseIndex == PurchaseType.Coin)
                {
                    if (mCurrentCoin >= fontItemData.fontPrice)
                    {
                        mCurrentCoin -= fontItemData.fontPrice;
                        ZPlayerPrefs.SetInt("Coin", mCurrentCoin);

                        PlayerPrefs.SetInt(fontItemData.fontName, 1);
                        PlayerPrefs.SetString("UsedFont", fontItemData.fontName);

                        MenuUIManager.instance.UpdateCoinText();
                        MenuUIManager.instance.CheckFontItems();
                    }
                    else
                    {
                        StartCoroutine(BuyErrorAnimation());
                    }
                }
                else
                {
                    PlayerPrefs.SetInt(fontItemData.fontName, 1);
                    PlayerPrefs.SetString("UsedFont", fontItemData.fontName);

                    MenuUIManager.instance.CheckFontItems();
                }
                break;
            case ItemType.FreeCoin:
                break;
            case ItemType.Knife:
                if ((PurchaseType)purchaseIndex == PurchaseType.Coin)
                {
                    if (mCurrentCoin >= knifeItemData.knifePrice)
                    {
                        mCurrentCoin -= knifeItemData.knifePrice;
                        ZPlayerPrefs.SetInt("Coin", mCurrentCoin);

                        PlayerPrefs.SetInt(knifeItemData.knifeName, 1);
                        PlayerPrefs.SetString("UsedKnife", knifeItemData.knifeName);

                        MenuUIManager.instance.UpdateCoinText();
                        MenuUIManager.instance.CheckKnifeItems();
                    }
                    else
                    {
                        StartCoroutine(BuyErrorAnimation());
                    }
                }
                else
                {
                    PlayerPrefs.SetInt(knifeItemData.knifeName, 1);
                    PlayerPrefs.SetString("UsedKnife", knifeItemData.knifeName);

                    MenuUIManager.instance.CheckKnifeItems();
                }
                break;
            default:
                break;
        }


        // Runs after the grant above for every item type; Coin and any index outside the enum open
        // nothing.
        switch ((PurchaseType)purchaseIndex)
        {
            case PurchaseType.Coin:
                break;
            case PurchaseType.GooglePlayStore:
                Application.OpenURL(GameManager.instance.googlePlayStoreUrl);
                break;
            case PurchaseType.AppStore:
                Application.OpenURL(GameManager.instance.AppStoreUrl);
                break;
            case PurchaseType.Facebook:
                Application.OpenURL(GameManager.instance.facebookUrl);
                break;
            case PurchaseType.Youtube:
                Application.OpenURL(GameManager.instance.youtubeURL);
                break;
            case PurchaseType.Instagram:
                Application.OpenURL(GameManager.instance.instagramUrl);
                break;
            case PurchaseType.Twitter:
                Application.OpenURL(GameManager.instance.twitterUrl);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Saves this item's name as the one in use without checking ownership, then refreshes the
    /// matching panel.
    /// </summary>
    public void ClickItemButton()
    {
        switch (itemType)
        {
            case ItemType.Skin:
                PlayerPrefs.SetString("UsedSkin", skinItemData.skinName);
                MenuUIManager.instance.CheckSkinItems();
                break;
            case ItemType.Font:
                PlayerPrefs.SetString("UsedFont", fontItemData.fontName);
                MenuUIManager.instance.CheckFontItems();
                break;
            case ItemType.FreeCoin:
                break;
            case ItemType.Knife:
                PlayerPrefs.SetString("UsedKnife", knifeItemData.knifeName);
                MenuUIManager.instance.CheckKnifeItems();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Steps the skin colour by value and clamps it to the palette rather than wrapping. Example:
    /// with a palette of 5, index 4 plus 1 gives 5, which is clamped to 4, and index 0 minus 1 is
    /// clamped to 0. The result is then saved, previewed and pushed to the skins panel.
    /// </summary>
    public void ClickColorArrow(int value)
    {
        currentColorIndex += value;

        if(currentColorIndex < 0)
        {
            currentColorIndex = 0;
        }
        if(currentColorIndex > GameManager.instance.inGameObjectColors.Length -1)
        {
            currentColorIndex = GameManager.instance.inGameObjectColors.Length - 1;
        }

        SetSkinColorPrefs();
        CheckSkinColor();
        MenuUIManager.instance.CheckSkinItems();
    }
}
