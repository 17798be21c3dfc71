/*
 * Drives the main menu: it builds paged shop panels for skins, knives and fonts from configured
 * item data, shows the daily bonus, slides popup panels in and out, and routes button clicks to
 * the game manager. Initialize is the entry point; its first-phase runs instantiate every shop
 * item and group them into pages of a configured size, while every run refreshes texts, coins,
 * item states and the previews of the chosen items. The current page index of each paged panel is
 * shared by the Click…Panel methods, the arrow handlers and the Check…Panel methods, which show
 * one page and hide the rest. Player choices and progress are kept in PlayerPrefs keys such as
 * UsedSkin, FirstPlay and CurrentDayValue. The menu's center objects appear only after the daily
 * bonus panel is skipped or closed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MenuUIManager : MonoBehaviour
{
    /// <summary>
    /// Values arrive as integers from exit buttons in ClickExitButton, so the order of these
    /// members must match the indexes set on those buttons.
    /// </summary>
    public enum ExitType
    {
        InternetConnectionNotification,
        SkinsPanel,
        FreeCoinPanel,
        InfoPanel,
        EarnCoinPanel,
        FontsPanel,
        TutorialPanel,
        KnifesPanel,
    }

    /// <summary>
    /// Names are assigned to LeanLocalization.CurrentLanguage as text and parsed back from it, so
    /// they must match the localization's language names. The order must match localizationIcons,
    /// and Max only marks the count that ClickLanguageButton wraps at.
    /// </summary>
    public enum Languages
    {
        English,
        Chinese,
        Spanish,
        German,
        Korean,
        French,
        Russian,
        Japanese,
        Italian,
        Turkish,
        Portuguese,
        Max
    }

    /// <summary>
    /// Store buttons pass these as integers to ClickStoreButton; only the first two values open a
    /// link.
    /// </summary>
    public enum StoreType
    {
        GooglePlayStore,
        AppStore,
        MitarioGames
    }

    /// <summary>
    /// Set by the first constructed instance; later instances leave it pointing at the first.
    /// </summary>
    public static MenuUIManager instance;

    /// <summary>
    /// Stays true until LoadingAnimation finishes, so Initialize keeps building panels and the menu
    /// reveal keeps using the loading animation until then.
    /// </summary>
    private bool isFirstInit = true;
    /// <summary>
    /// Set when Play was pressed for the first time and the tutorial was shown instead; closing the
    /// tutorial then continues into ClickPlayButton.
    /// </summary>
    private bool playTutorial;
    /// <summary>
    /// Zero-based page currently shown in each paged panel; the arrow handlers keep it between 0
    /// and the page count minus one.
    /// </summary>
    private int skinPanelShowingCurrentIndex;
    private int knifePanelShowingCurrentIndex;
    private int fontPanelShowingCurrentIndex;
    private int freeCoinPanelShowingCurrentIndex;

    private Languages currentLanguage;

    /// <summary>
    /// Initialized again each time the free coin panel is opened.
    /// </summary>
    [HideInInspector] public FreeCoinItem videoAdsFreeCoinItem;
    /// <summary>
    /// Gates ClickFreeCoinPanel: while false, opening it shows the connection notification and
    /// retries the games-list fetch instead.
    /// </summary>
    [HideInInspector] public bool isFreeCoinPanelInit;
    /// <summary>
    /// When true, Initialize opens the rate-us panel; ClickRateUsPanel clears it so it shows once
    /// per request.
    /// </summary>
    [HideInInspector] public bool isShowRateUsPanel;
    /// <summary>
    /// Each entry is one page of items; the matching current page index selects the one entry whose
    /// items are active.
    /// </summary>
    [HideInInspector] public List<SkinsPanelContentData> spawnedSkinItems = new List<SkinsPanelContentData>();
    [HideInInspector] public List<KnifePanelContentData> spawnedKnifeItems = new List<KnifePanelContentData>();
    [HideInInspector] public List<FontsPanelContentData> spawnedFontItems = new List<FontsPanelContentData>();
    [HideInInspector] public List<MyGamesData> spawnedMyGamesData = new List<MyGamesData>();
    [HideInInspector] public List<FreeCoinPanelContentData> spawnedFreeCoinItem = new List<FreeCoinPanelContentData>();
    [HideInInspector] public List<DailyBonusItem> spawnedDailyBonusItems = new List<DailyBonusItem>();

    public int freeCoinPanelItemCountOnView;

    public Transform freeCoinPanelContent;

    public Button[] freeCoinButtons;

    public Color videoAdsAvailableColor;
    public Color videoAdsNotAvailableColor;

    public int videoAdsPrice;

    public SkinItemData[] skinItemDatas;
    public KnifeItemData[] knifeItemDatas;
    public FontItemData[] fontItemDatas;

    public InputField nameInputField;

    public Button skinsPanelExitButton;
    public Button fontPanelExitButton;
    public Button knifePanelExitButton;

    public Image skinsButtonImage;
    public Image skinsPlayerBodyImage;
    public Image knifesButtonImage;

    public Text fontsButtonText;

    public FreeCoinItem freeCoinItemTemplate;

    public Sprite videoAdsSprite;

    public GameObject freeCoinPanel;
    public GameObject dailyBonusPanel;
    public GameObject rateUsPanel;

    public Sprite googlePlayStoreSprite;
    public Sprite appStoreSprite;
    public Sprite facebookSprite;
    public Sprite twitterSprite;
    public Sprite instagramSprite;
    public Sprite youtubeSprite;

    [Header("Text Formats")] [SerializeField]
    private string earnCoinTextFormat;
    [SerializeField] private string gameModeTextFormat;
    /// <summary>
    /// Localized format with a {0} slot, reloaded by CheckLocalizationTextFormat whenever the
    /// language changes.
    /// </summary>
    public string dailyBonusDayTextFormat;

    [Header("Other")]
    [SerializeField] private int skinsPanelItemCountOnView;
    [SerializeField] private int knifePanelItemCountOnView;
    [SerializeField] private int fontsPanelItemCountOnView;
    [SerializeField] private ItemInShop skinItemTemplate;
    [SerializeField] private ItemInShop knifeItemTemplate;
    [SerializeField] private ItemInShop fontItemTemplate;
    [SerializeField] private DailyBonusItem dailyBonusItemTemplate;
    [SerializeField] private Transform skinsPanelContent;
    [SerializeField] private Transform knifePanelContent;
    [SerializeField] private Transform fontsPanelContent;
    [SerializeField] private Transform dailyBonusContent;
    [SerializeField] private Text coinText;
    [SerializeField] private Text earnCoinText;
    [SerializeField] private Text gameModeText;
    [SerializeField] private GameObject skinsPanel;
    [SerializeField] private GameObject knifesPanel;
    [SerializeField] private GameObject fontsPanel;
    [SerializeField] private GameObject infoPanel;
    [SerializeField] private GameObject earnCoinPanel;
    [SerializeField] private GameObject tutorialPanel;
    [SerializeField] private GameObject blackPanel;
    [SerializeField] private GameObject ignoreRaycastPanel;
    [SerializeField] private GameObject internetConnectionNotification;
    [SerializeField] private GameObject loadingText;
    [SerializeField] private GameObject connectionText;
    [SerializeField] private GameObject loadingImage;
    /// <summary>
    /// Main menu objects, hidden while connecting and kept hidden until the daily bonus or the
    /// loading animation is done.
    /// </summary>
    [SerializeField] private GameObject[] centerGameObjects;
    /// <summary>
    /// One daily bonus item is created per entry, in day order starting at day 1.
    /// </summary>
    [SerializeField] private int[] dailyBonusPrices;
    /// <summary>
    /// Indexed by the Languages value, so entries must follow that enum's order.
    /// </summary>
    [SerializeField] private Sprite[] localizationIcons;
    [SerializeField] private Button languageButton;
    [SerializeField] private Button googlePlayButton;
    [SerializeField] private Button appStoreButton;
    [SerializeField] private Button moreiogamesbutton;

    public MenuUIManager()
    {
        if (instance == null)
            instance = this;
    }

    /// <summary>
    /// Shows the loading text and spinning image for one second, then reveals the center objects
    /// and ends the first-init phase.
    /// </summary>
    private IEnumerator LoadingAnimation()
    {
        loadingText.SetActive(true);
        loadingImage.SetActive(true);
        // Started by name; the matching CancelInvoke after the wait stops the spinner.
        InvokeRepeating("LoadingImageAnimation", .07f, .07f);

        yield return new WaitForSeconds(1);
        loadingText.SetActive(false);
        loadingImage.SetActive(false);
        CancelInvoke("LoadingImageAnimation");

        ChangeCenterGameObjectStatus(true);
        isFirstInit = false;
    }

    /// <summary>
    /// Hides the menu and shows the connection text with the spinner for one second, then starts
    /// the game only if a connection check passes. Otherwise the connection notification slides in,
    /// and its exit button restores the menu.
    /// </summary>
    private IEnumerator ConnectionAnimation()
    {
        ChangeCenterGameObjectStatus(false);
        connectionText.SetActive(true);
        loadingImage.SetActive(true);
        InvokeRepeating("LoadingImageAnimation", .07f, .07f);

        yield return new WaitForSeconds(1);
        connectionText.SetActive(false);
        loadingImage.SetActive(false);
        CancelInvoke("LoadingImageAnimation");

        if (GameManager.instance.CheckInternetConnection())
        {
            GameManager.instance.StartGame();
        }
        else
        {
            internetConnectionNotification.SetActive(true);
            StartCoroutine(PanelAnimationIn(internetConnectionNotification.transform));
        }
    }

    /// <summary>
    /// Slides a panel toward the local origin while a raycast-blocking overlay stops clicks; the
    /// black backdrop stays on afterwards. Each frame lerps from the current position by a growing
    /// t, so the motion eases out, and the loop ends after about one second of frames or on an
    /// exact arrival.
    /// </summary>
    private IEnumerator PanelAnimationIn(Transform panelTransform)
    {
        ignoreRaycastPanel.SetActive(true);
        blackPanel.SetActive(true);
        var mNewPosition = Vector2.zero;

        for (var t = 0.0f; t < 1.0f; t += Time.deltaTime * 1f)
        {
            if (panelTransform != null)
            {
                panelTransform.localPosition = Vector2.Lerp(panelTransform.localPosition, mNewPosition, t);
                if ((Vector2) panelTransform.localPosition == mNewPosition)
                    break;
            }

            yield return null;
        }

        ignoreRaycastPanel.SetActive(false);
    }

    /// <summary>
    /// Mirror of PanelAnimationIn: removes the backdrop at once, slides the panel toward y = -1080
    /// and deactivates it when the loop ends, so a later PanelAnimationIn slides it up from there.
    /// </summary>
    private IEnumerator PanelAnimationOut(Transform panelTransform)
    {
        ignoreRaycastPanel.SetActive(true);
        blackPanel.SetActive(false);

        var mNewPosition = Vector2.zero;
        {
            mNewPosition.y = -1080f;
        }

        for (var t = 0.0f; t < 1.0f; t += Time.deltaTime * 1f)
        {
            if (panelTransform != null)
            {
                panelTransform.localPosition = Vector2.Lerp(panelTransform.localPosition, mNewPosition, t);
                if ((Vector2) panelTransform.localPosition == mNewPosition)
                    break;
            }

            yield return null;
        }

        panelTransform.gameObject.SetActive(false);
        ignoreRaycastPanel.SetActive(false);
    }

    private void ChangeCenterGameObjectStatus(bool status)
    {
        for (var i = 0; i < centerGameObjects.Length; i++)
        {
            centerGameObjects[i].SetActive(status);
        }
    }

    /// <summary>
    /// Creates one shop item per skin in ascending skinShowingIndex order, copies each skin's data
    /// into it, then cuts the list into pages of skinsPanelItemCountOnView. For example 7 skins
    /// with 3 per view give pages of 3, 3 and 1 items. It ends by showing the current page.
    /// </summary>
    private void InitSkinsPanel()
    {
        var sortedArray = skinItemDatas.OrderBy(skin => skin.skinShowingIndex).ToList();
        var temporarilyCreatedList = new List<ItemInShop>();

        for (var i = 0; i < sortedArray.Count; i++)
        {
            var created = Instantiate(skinItemTemplate, Vector2.zero, Quaternion.identity, skinsPanelContent);
            created.gameObject.name = sortedArray[i].skinName;
            created.skinItemData.skinSprite = sortedArray[i].skinSprite;
            created.skinItemData.skinName = sortedArray[i].skinName;
            created.skinItemData.skinPrice = sortedArray[i].skinPrice;
            created.skinItemData.skinShowingIndex = sortedArray[i].skinShowingIndex;
            created.skinImage.sprite = created.skinItemData.skinSprite;
            // Only skin images are resized to their sprite's native size; knife images keep the
            // template size.
            created.skinImage.SetNativeSize();

            temporarilyCreatedList.Add(created);
        }

        for (var i = 0; i < temporarilyCreatedList.Count;)
        {
            var skinContent = new SkinsPanelContentData();
            // The last page takes only the remaining items, so no array slot stays null.
            if (temporarilyCreatedList.Count - i >= skinsPanelItemCountOnView)
            {
                skinContent.skinItems = new ItemInShop[skinsPanelItemCountOnView];
            }
            else
            {
                skinContent.skinItems = new ItemInShop[temporarilyCreatedList.Count - i];
            }

            for (var j = 0; j < skinContent.skinItems.Length; j++)
            {
                skinContent.skinItems[j] = temporarilyCreatedList[j + i];
            }

            spawnedSkinItems.Add(skinContent);
            // Advances by a full page even after a short last page, which ends the loop.
            i += skinsPanelItemCountOnView;
        }

        CheckSkinsPanel();
    }

    /// <summary>
    /// Same build and paging as InitSkinsPanel, applied to knives.
    /// </summary>
    private void InitKnifesPanel()
    {
        var sortedArray = knifeItemDatas.OrderBy(knife => knife.knifeShowingIndex).ToList();
        var temporarilyCreatedList = new List<ItemInShop>();

        for (var i = 0; i < sortedArray.Count; i++)
        {
            var created = Instantiate(knifeItemTemplate, Vector2.zero, Quaternion.identity, knifePanelContent);
            created.gameObject.name = sortedArray[i].knifeName;
            created.knifeItemData.knifeSprite = sortedArray[i].knifeSprite;
            created.knifeItemData.knifeName = sortedArray[i].knifeName;
            created.knifeItemData.knifePrice = sortedArray[i].knifePrice;
            created.knifeItemData.knifeShowingIndex = sortedArray[i].knifeShowingIndex;
            created.knifeImage.sprite = created.knifeItemData.knifeSprite;

            temporarilyCreatedList.Add(created);
        }

        for (var i = 0; i < temporarilyCreatedList.Count;)
        {
            var knifeContent = new KnifePanelContentData();
            if (temporarilyCreatedList.Count - i >= knifePanelItemCountOnView)
            {
                knifeContent.knifeItems = new ItemInShop[knifePanelItemCountOnView];
            }
            else
            {
                knifeContent.knifeItems = new ItemInShop[temporarilyCreatedList.Count - i];
            }

            for (var j = 0; j < knifeContent.knifeItems.Length; j++)
            {
                knifeContent.knifeItems[j] = temporarilyCreatedList[j + i];
            }

            spawnedKnifeItems.Add(knifeContent);
            i += knifePanelItemCountOnView;
        }

        CheckKnifesPanel();
    }

    /// <summary>
    /// Same build and paging as InitSkinsPanel, with the font asset applied to the item's text
    /// instead of a sprite.
    /// </summary>
    private void InitFontsPanel()
    {
        var sortedArray = fontItemDatas.OrderBy(font => font.fontShowingIndex).ToList();
        var temporarilyCreatedList = new List<ItemInShop>();

        for (var i = 0; i < sortedArray.Count; i++)
        {
            var created = Instantiate(fontItemTemplate, Vector2.zero, Quaternion.identity, fontsPanelContent);
            created.gameObject.name = sortedArray[i].fontName;
            created.fontItemData.fontValue = sortedArray[i].fontValue;
            created.fontItemData.fontName = sortedArray[i].fontName;
            created.fontItemData.fontPrice = sortedArray[i].fontPrice;
            created.fontItemData.fontShowingIndex = sortedArray[i].fontShowingIndex;
            created.fontText.font = created.fontItemData.fontValue;

            temporarilyCreatedList.Add(created);
        }

        for (var i = 0; i < temporarilyCreatedList.Count;)
        {
            var fontContent = new FontsPanelContentData();
            if (temporarilyCreatedList.Count - i >= fontsPanelItemCountOnView)
            {
                fontContent.fontItems = new ItemInShop[fontsPanelItemCountOnView];
            }
            else
            {
                fontContent.fontItems = new ItemInShop[temporarilyCreatedList.Count - i];
            }

            for (var j = 0; j < fontContent.fontItems.Length; j++)
            {
                fontContent.fontItems[j] = temporarilyCreatedList[j + i];
            }

            spawnedFontItems.Add(fontContent);
            i += fontsPanelItemCountOnView;
        }

        CheckFontsPanel();
    }

    /// <summary>
    /// Day numbers are 1-based: price index 0 becomes item "Day1" with index 1, matching how
    /// CheckDailyBonus counts CurrentDayValue.
    /// </summary>
    private void InitDailyBonusPanel()
    {
        for (var i = 0; i < dailyBonusPrices.Length; i++)
        {
            var created = Instantiate(dailyBonusItemTemplate, Vector2.zero, Quaternion.identity, dailyBonusContent);
            created.gameObject.name = "Day" + (i + 1);
            created.index = i + 1;
            created.price = dailyBonusPrices[i];
            spawnedDailyBonusItems.Add(created);
        }
    }

    /// <summary>
    /// Finds the spawned skin whose name equals the stored UsedSkin value (the last match if names
    /// repeat) and copies its sprite and saved color onto the menu preview; it expects such a skin
    /// to exist.
    /// </summary>
    private void CheckSkinsButtonImage()
    {
        var usedName = PlayerPrefs.GetString("UsedSkin");
        ItemInShop skinItem = null;
        for (var i = 0; i < spawnedSkinItems.Count; i++)
        {
            for (var j = 0; j < spawnedSkinItems[i].skinItems.Length; j++)
            {
                if (spawnedSkinItems[i].skinItems[j].skinItemData.skinName == usedName)
                {
                    skinItem = spawnedSkinItems[i].skinItems[j];
                }
            }
        }

        // The color is stored per skin under the skin name followed by "Color".
        var skinKey = skinItem.skinItemData.skinName + "Color";
        var skinValue = PlayerPrefsX.GetColor(skinKey);

        skinsPlayerBodyImage.color = skinValue;

        skinsButtonImage.sprite = skinItem.skinItemData.skinSprite;
        skinsButtonImage.SetNativeSize();
    }

    /// <summary>
    /// Same lookup as CheckSkinsButtonImage, keyed by UsedKnife; only the sprite is copied.
    /// </summary>
    private void CheckKnifesButtonImage()
    {
        var usedName = PlayerPrefs.GetString("UsedKnife");
        ItemInShop knifeItem = null;
        for (var i = 0; i < spawnedKnifeItems.Count; i++)
        {
            for (var j = 0; j < spawnedKnifeItems[i].knifeItems.Length; j++)
            {
                if (spawnedKnifeItems[i].knifeItems[j].knifeItemData.knifeName == usedName)
                {
                    knifeItem = spawnedKnifeItems[i].knifeItems[j];
                }
            }
        }

        knifesButtonImage.sprite = knifeItem.knifeItemData.knifeSprite;
    }

    /// <summary>
    /// Same lookup keyed by UsedFont; the chosen font is applied to the button text.
    /// </summary>
    private void CheckFontsButtonText()
    {
        var usedName = PlayerPrefs.GetString("UsedFont");
        ItemInShop fontItem = null;
        for (var i = 0; i < spawnedFontItems.Count; i++)
        {
            for (var j = 0; j < spawnedFontItems[i].fontItems.Length; j++)
            {
                if (spawnedFontItems[i].fontItems[j].fontItemData.fontName == usedName)
                {
                    fontItem = spawnedFontItems[i].fontItems[j];
                }
            }
        }

        fontsButtonText.font = fontItem.fontItemData.fontValue;
    }

    /// <summary>
    /// Activates only the items on page skinPanelShowingCurrentIndex, deactivates every other page
    /// and re-initializes each item, then makes the exit button interactable.
    /// </summary>
    private void CheckSkinsPanel()
    {
        for (var i = 0; i < spawnedSkinItems.Count; i++)
        {
            for (var j = 0; j < spawnedSkinItems[i].skinItems.Length; j++)
            {
                if (skinPanelShowingCurrentIndex != i)
                {
                    spawnedSkinItems[i].skinItems[j].gameObject.SetActive(false);
                }
                else
                {
                    spawnedSkinItems[i].skinItems[j].gameObject.SetActive(true);
                }

                spawnedSkinItems[i].skinItems[j].Initialize();
            }
        }

        skinsPanelExitButton.interactable = true;
    }

    private void CheckKnifesPanel()
    {
        for (var i = 0; i < spawnedKnifeItems.Count; i++)
        {
            for (var j = 0; j < spawnedKnifeItems[i].knifeItems.Length; j++)
            {
                if (knifePanelShowingCurrentIndex != i)
                {
                    spawnedKnifeItems[i].knifeItems[j].gameObject.SetActive(false);
                }
                else
                {
                    spawnedKnifeItems[i].knifeItems[j].gameObject.SetActive(true);
                }

                spawnedKnifeItems[i].knifeItems[j].Initialize();
            }
        }

        knifePanelExitButton.interactable = true;
    }

    private void CheckFontsPanel()
    {
        for (var i = 0; i < spawnedFontItems.Count; i++)
        {
            for (var j = 0; j < spawnedFontItems[i].fontItems.Length; j++)
            {
                if (fontPanelShowingCurrentIndex != i)
                {
                    spawnedFontItems[i].fontItems[j].gameObject.SetActive(false);
                }
                else
                {
                    spawnedFontItems[i].fontItems[j].gameObject.SetActive(true);
                }

                spawnedFontItems[i].fontItems[j].Initialize();
            }
        }

        fontPanelExitButton.interactable = true;
    }

    /// <summary>
    /// Decides whether the daily bonus panel shows today and which day item is active, based on
    /// whole days elapsed since LastPlayedTime.
    /// </summary>
    private void CheckDailyBonus()
    {
        // A missing key reads as 0, so the streak starts at day 1.
        if (PlayerPrefs.GetInt("CurrentDayValue") == 0)
        {
            PlayerPrefs.SetInt("CurrentDayValue", 1);
        }

        // With DateTime.MinValue as the last time, the elapsed span is many days, so a first
        // launch takes the reset branch below and shows the panel at day 1.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("LastPlayedTime")))
        {
            PlayerPrefs.SetString("LastPlayedTime", System.Convert.ToString(System.DateTime.MinValue));
        }

        var currentDayValue = PlayerPrefs.GetInt("CurrentDayValue");
        var lastPlayedTime = PlayerPrefs.GetString("LastPlayedTime");
        // Convert writes and reads this string with the current culture's date format.
        var lastTime = System.Convert.ToDateTime(lastPlayedTime);
        var currentTime = System.DateTime.Now;

        var newTime = currentTime.Subtract(lastTime);

        // Only the local value is clamped: with 7 items and a stored 9, day 7 is highlighted while
        // PlayerPrefs still holds 9.
        if (currentDayValue > spawnedDailyBonusItems.Count)
        {
            currentDayValue = spawnedDailyBonusItems.Count;
        }

        // Days is the whole-day part of the span. Under 24 hours hides the panel, 24 to under 48
        // hours continues the streak, and anything else, including a negative span after the clock
        // went back, resets to day 1.
        if (newTime.Days == 0)
        {
            dailyBonusPanel.SetActive(false);
        }
        else if (newTime.Days == 1)
        {
            dailyBonusPanel.SetActive(true);
            for (var i = 0; i < spawnedDailyBonusItems.Count; i++)
            {
                if (currentDayValue == i + 1)
                {
                    spawnedDailyBonusItems[i].active = true;
                }
                else
                {
                    spawnedDailyBonusItems[i].active = false;
                }

                spawnedDailyBonusItems[i].Initialize();
            }
        }
        else
        {
            dailyBonusPanel.SetActive(true);
            PlayerPrefs.SetInt("CurrentDayValue", 1);
            currentDayValue = 1;

            for (var i = 0; i < spawnedDailyBonusItems.Count; i++)
            {
                if (currentDayValue == i + 1)
                {
                    spawnedDailyBonusItems[i].active = true;
                }
                else
                {
                    spawnedDailyBonusItems[i].active = false;
                }

                spawnedDailyBonusItems[i].Initialize();
            }
        }

        // When no bonus is shown the menu is revealed here; otherwise ExitDailyBonusPanel reveals
        // it once the panel is closed.
        if (!dailyBonusPanel.activeInHierarchy)
        {
            if (isFirstInit)
                StartCoroutine(LoadingAnimation());
            else
                ChangeCenterGameObjectStatus(true);
        }
    }

    /// <summary>
    /// Switches LeanLocalization to the enum name, then reloads the format strings before the game
    /// mode text that uses them.
    /// </summary>
    private void ChangeCurrentLanguage()
    {
        LeanLocalization.CurrentLanguage = currentLanguage.ToString();
        CheckLocalizationTextFormat();
        CheckGameModeText();
    }

    /// <summary>
    /// Returns the page that holds the currently used item of the given type, or 0 when no name
    /// matches. The counting loop adds one for each page-size step at or below the item's showing
    /// index, which equals showingIndex divided by the page size: with 4 per view and index 9, k
    /// takes 4 and 8, giving page 2. This matches the pages the Init methods build when showing
    /// indexes run 0, 1, 2 and on without gaps.
    /// </summary>
    private int FindItemPanelShowingIndex(ItemInShop.ItemType type)
    {
        var targetIndex = 0;

        switch (type)
        {
            case ItemInShop.ItemType.Skin:

                var skinUsedName = PlayerPrefs.GetString("UsedSkin");

                for (var i = 0; i < spawnedSkinItems.Count; i++)
                {
                    for (var j = 0; j < spawnedSkinItems[i].skinItems.Length; j++)
                    {
                        var skinItem = spawnedSkinItems[i].skinItems[j].skinItemData;

                        if (skinItem.skinName == skinUsedName)
                        {
                            for (var k = skinsPanelItemCountOnView; k <= skinItem.skinShowingIndex; k += skinsPanelItemCountOnView)
                            {
                                targetIndex++;
                            }

                            // Leaves only the inner loop; the outer loop keeps scanning the
                            // remaining pages.
                            break;
                        }
                    }
                }

                break;

            case ItemInShop.ItemType.Font:

                var fontUsedName = PlayerPrefs.GetString("UsedFont");

                for (var i = 0; i < spawnedFontItems.Count; i++)
                {
                    for (var j = 0; j < spawnedFontItems[i].fontItems.Length; j++)
                    {
                        var fontItem = spawnedFontItems[i].fontItems[j].fontItemData;

                        if (fontItem.fontName == fontUsedName)
                        {
                            for (var k = fontsPanelItemCountOnView; k <= fontItem.fontShowingIndex; k += fontsPanelItemCountOnView)
                            {
                                targetIndex++;
                            }

                            break;
                        }
                    }
                }

                break;

            case ItemInShop.ItemType.Knife:

                var knifeUsedName = PlayerPrefs.GetString("UsedKnife");

                for (var i = 0; i < spawnedKnifeItems.Count; i++)
                {
                    for (var j = 0; j < spawnedKnifeItems[i].knifeItems.Length; j++)
                    {
                        var knifeItem = spawnedKnifeItems[i].knifeItems[j].knifeItemData;

                        if (knifeItem.knifeName == knifeUsedName)
                        {
                            for (var k = knifePanelItemCountOnView; k <= knifeItem.knifeShowingIndex; k += knifePanelItemCountOnView)
                            {
                                targetIndex++;
                            }

                            break;
                        }
                    }
                }

                break;
        }

        return targetIndex;
    }

    /// <summary>
    /// Called by InvokeRepeating every 0.07 seconds, so the spinner turns 20 degrees per tick,
    /// about 285 degrees per second.
    /// </summary>
    private void LoadingImageAnimation()
    {
        loadingImage.transform.Rotate(Vector3.back * 20);
    }

    /// <summary>
    /// Hides all three store links whatever the platform.
    /// </summary>
    private void CheckPlatformFeature()
    {
        googlePlayButton.gameObject.SetActive(false);
        appStoreButton.gameObject.SetActive(false);
        moreiogamesbutton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for showing the menu. In the first-init phase it builds the item panels and
    /// daily bonus items, starts fetching the games list when the game manager reports a
    /// connection, and maps the LeanLocalization language name to the enum to pick the flag icon.
    /// Every call then refreshes the daily bonus, coins, game mode text, item states and previews,
    /// and opens the rate-us panel when asked.
    /// </summary>
    public void Initialize()
    {
        // Loaded first because CheckGameModeText below formats with gameModeTextFormat.
        CheckLocalizationTextFormat();

        if (isFirstInit)
        {
            InitSkinsPanel();
            InitKnifesPanel();
            InitFontsPanel();
            InitDailyBonusPanel();
            CheckPlatformFeature();

            if (GameManager.instance.internetConnection)
                StartCoroutine(GameManager.instance.GetMyGamesJSON());

            // Enum.Parse throws if the localization's current language name is not a Languages
            // member.
            currentLanguage = (Languages) System.Enum.Parse(typeof(Languages), LeanLocalization.CurrentLanguage);
            languageButton.image.sprite = localizationIcons[(int) currentLanguage];
        }

        CheckDailyBonus();
        UpdateCoinText();
        CheckGameModeText();
        // These walk the spawned item lists, which the first run builds above.
        CheckSkinItems();
        CheckKnifeItems();
        CheckFontItems();

        if (isShowRateUsPanel)
        {
            ClickRateUsPanel();
        }
    }

    public void UpdateCoinText()
    {
        // Coins are read through ZPlayerPrefs under "Coin", unlike the other values here, which
        // use PlayerPrefs.
        coinText.text = ZPlayerPrefs.GetInt("Coin").ToString();
    }

    /// <summary>
    /// Re-initializes every spawned skin item, then updates the skin preview on the menu button.
    /// </summary>
    public void CheckSkinItems()
    {
        for (var i = 0; i < spawnedSkinItems.Count; i++)
        {
            for (var j = 0; j < spawnedSkinItems[i].skinItems.Length; j++)
            {
                spawnedSkinItems[i].skinItems[j].Initialize();
            }
        }

        CheckSkinsButtonImage();
    }

    public void CheckKnifeItems()
    {
        for (var i = 0; i < spawnedKnifeItems.Count; i++)
        {
            for (var j = 0; j < spawnedKnifeItems[i].knifeItems.Length; j++)
            {
                spawnedKnifeItems[i].knifeItems[j].Initialize();
            }
        }

        CheckKnifesButtonImage();
    }

    public void CheckFontItems()
    {
        for (var i = 0; i < spawnedFontItems.Count; i++)
        {
            for (var j = 0; j < spawnedFontItems[i].fontItems.Length; j++)
            {
                spawnedFontItems[i].fontItems[j].Initialize();
            }
        }

        CheckFontsButtonText();
    }

    /// <summary>
    /// Fills the localized earn text with the amount; for example a format "Earn {0}" and 50 give
    /// "Earn 50".
    /// </summary>
    public void ShowEarnCoinPanel(int coin)
    {
        earnCoinPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(earnCoinPanel.transform));
        earnCoinText.text = string.Format(earnCoinTextFormat, coin);
    }

    /// <summary>
    /// Puts the enum member name of the current mode into the localized format.
    /// </summary>
    public void CheckGameModeText()
    {
        gameModeText.text = string.Format(gameModeTextFormat, GameManager.instance.currentGameMode.ToString());
    }

    /// <summary>
    /// Decodes image bytes into a texture, where LoadImage replaces the 2x2 start size with the
    /// image size, and wraps the whole texture in a sprite pivoted at its bottom-left corner.
    /// Returns null when decoding fails.
    /// </summary>
    public Sprite LoadNewSprite(byte[] fileData, float PixelsPerUnit = 100.0f)
    {
        var spriteTexture = new Texture2D(2, 2);
        Texture2D tempTexture = null;

        if (spriteTexture.LoadImage(fileData)) //..this will auto-resize the texture dimensions.
        {
            tempTexture = spriteTexture;
        }

        if (tempTexture == null) return null;

        var newSprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0, 0), PixelsPerUnit);

        return newSprite;
    }

    /// <summary>
    /// Same page switching as CheckSkinsPanel for the free coin pages, with no exit button to
    /// enable.
    /// </summary>
    public void CheckFreeCoinPanel()
    {
        for (var i = 0; i < spawnedFreeCoinItem.Count; i++)
        {
            for (var j = 0; j < spawnedFreeCoinItem[i].freeCoinItem.Length; j++)
            {
                if (freeCoinPanelShowingCurrentIndex != i)
                {
                    spawnedFreeCoinItem[i].freeCoinItem[j].gameObject.SetActive(false);
                }
                else
                {
                    spawnedFreeCoinItem[i].freeCoinItem[j].gameObject.SetActive(true);
                }

                spawnedFreeCoinItem[i].freeCoinItem[j].Initialize();
            }
        }
    }

    /// <summary>
    /// The English format strings act as lookup keys; each translation keeps a {0} slot that
    /// string.Format fills elsewhere.
    /// </summary>
    public void CheckLocalizationTextFormat()
    {
        earnCoinTextFormat = LeanLocalization.GetTranslationText("Earn {0}");
        dailyBonusDayTextFormat = LeanLocalization.GetTranslationText("Day {0}");
        gameModeTextFormat = LeanLocalization.GetTranslationText("Game Mode : {0}");
    }

    /// <summary>
    /// The first press ever shows the tutorial and records FirstPlay; closing the tutorial calls
    /// this again, and that second press goes to the connection check and game start.
    /// </summary>
    public void ClickPlayButton()
    {
        if (PlayerPrefs.GetInt("FirstPlay") == 1)
        {
            StartCoroutine(ConnectionAnimation());
        }
        else
        {
            ClickTutorialButton();
            PlayerPrefs.SetInt("FirstPlay", 1);
            playTutorial = true;
        }
    }

    public void ClickLeaderBoardButton()
    {
        Social.ShowLeaderboardUI();
    }

    public void ClickInfoButton()
    {
        infoPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(infoPanel.transform));
    }

    /// <summary>
    /// Steps back through game modes with wraparound: from mode 0 it goes to Last - 1, since Last
    /// only marks the count.
    /// </summary>
    public void ClickGameModeLeftArrowButton()
    {
        var newValue = (int) GameManager.instance.currentGameMode;
        newValue--;
        if (newValue < 0)
        {
            newValue = (int) GameManager.GameMode.Last - 1;
        }

        GameManager.instance.currentGameMode = (GameManager.GameMode) newValue;

        CheckGameModeText();
    }

    /// <summary>
    /// Steps forward; reaching Last wraps back to mode 0.
    /// </summary>
    public void ClickGameModeRightArrowButton()
    {
        var newValue = (int) GameManager.instance.currentGameMode;
        newValue++;
        if (newValue >= (int) GameManager.GameMode.Last)
        {
            newValue = 0;
        }

        GameManager.instance.currentGameMode = (GameManager.GameMode) newValue;

        CheckGameModeText();
    }

    /// <summary>
    /// Opens the skins panel on the page that holds the currently used skin.
    /// </summary>
    public void ClickSkinsPanel()
    {
        skinsPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(skinsPanel.transform));
        skinPanelShowingCurrentIndex = FindItemPanelShowingIndex(ItemInShop.ItemType.Skin);
        CheckSkinsPanel();
    }

    public void ClickKnifesPanel()
    {
        knifesPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(knifesPanel.transform));
        knifePanelShowingCurrentIndex = FindItemPanelShowingIndex(ItemInShop.ItemType.Knife);
        CheckKnifesPanel();
    }

    public void ClickFontsPanel()
    {
        fontsPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(fontsPanel.transform));
        fontPanelShowingCurrentIndex = FindItemPanelShowingIndex(ItemInShop.ItemType.Font);
        CheckFontsPanel();
    }

    /// <summary>
    /// Refreshes the connection flag before deciding. With a connection and a ready free coin
    /// panel, it opens that panel at page 0 and hides the shop panels. With a connection but no
    /// ready panel, it restarts the games-list fetch and shows the connection notification. Without
    /// a connection it only shows the notification.
    /// </summary>
    public void ClickFreeCoinPanel()
    {
        GameManager.instance.internetConnection = GameManager.instance.CheckInternetConnection();

        if (isFreeCoinPanelInit && GameManager.instance.internetConnection)
        {
            freeCoinPanelShowingCurrentIndex = 0;
            CheckFreeCoinPanel();

            skinsPanel.SetActive(false);
            fontsPanel.SetActive(false);
            knifesPanel.SetActive(false);

            freeCoinPanel.SetActive(true);
            StartCoroutine(PanelAnimationIn(freeCoinPanel.transform));

            videoAdsFreeCoinItem.Initialize();
        }
        else if (!isFreeCoinPanelInit && GameManager.instance.internetConnection)
        {
            StopCoroutine(GameManager.instance.GetMyGamesJSON());
            StartCoroutine(GameManager.instance.GetMyGamesJSON());

            internetConnectionNotification.SetActive(true);
            StartCoroutine(PanelAnimationIn(internetConnectionNotification.transform));

            skinsPanel.SetActive(false);
            knifesPanel.SetActive(false);
            fontsPanel.SetActive(false);
            // Panels are parked at y = -1080, where PanelAnimationOut leaves them, so the next
            // opening slides them in from there.
            skinsPanel.transform.localPosition = new Vector2(0, -1080);
            knifesPanel.transform.localPosition = new Vector2(0, -1080);
            fontsPanel.transform.localPosition = new Vector2(0, -1080);
        }
        else
        {
            internetConnectionNotification.SetActive(true);
            StartCoroutine(PanelAnimationIn(internetConnectionNotification.transform));

            skinsPanel.SetActive(false);
            knifesPanel.SetActive(false);
            fontsPanel.SetActive(false);
            skinsPanel.transform.localPosition = new Vector2(0, -1080);
            knifesPanel.transform.localPosition = new Vector2(0, -1080);
            fontsPanel.transform.localPosition = new Vector2(0, -1080);
        }
    }

    public void ClickTutorialButton()
    {
        tutorialPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(tutorialPanel.transform));
    }

    public void ClickRateUsPanel()
    {
        rateUsPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(rateUsPanel.transform));
        isShowRateUsPanel = false;
    }

    /// <summary>
    /// Reveals the menu the same way CheckDailyBonus does when no bonus is shown.
    /// </summary>
    public void ExitDailyBonusPanel()
    {
        dailyBonusPanel.SetActive(false);
        if (isFirstInit)
            StartCoroutine(LoadingAnimation());
        else
            ChangeCenterGameObjectStatus(true);
    }

    /// <summary>
    /// Receives the ExitType as an int from a UI button.
    /// </summary>
    public void ClickExitButton(int exitTypeIndex)
    {
        switch ((ExitType) exitTypeIndex)
        {
            case ExitType.InternetConnectionNotification:
                StartCoroutine(PanelAnimationOut(internetConnectionNotification.transform));
                // ConnectionAnimation hid the center objects, so closing this notification
                // restores them.
                ChangeCenterGameObjectStatus(true);
                break;
            case ExitType.SkinsPanel:
                StartCoroutine(PanelAnimationOut(skinsPanel.transform));
                break;
            case ExitType.KnifesPanel:
                StartCoroutine(PanelAnimationOut(knifesPanel.transform));
                break;
            case ExitType.FreeCoinPanel:
                StartCoroutine(PanelAnimationOut(freeCoinPanel.transform));
                skinsPanel.transform.localPosition = new Vector2(0, -1080);
                knifesPanel.transform.localPosition = new Vector2(0, -1080);
                fontsPanel.transform.localPosition = new Vector2(0, -1080);
                break;
            case ExitType.InfoPanel:
                StartCoroutine(PanelAnimationOut(infoPanel.transform));
                break;
            case ExitType.EarnCoinPanel:
                StartCoroutine(PanelAnimationOut(earnCoinPanel.transform));
                // Closing the earn panel also closes the free coin panel beneath it through the
                // FreeCoinPanel case.
                ClickExitButton((int) ExitType.FreeCoinPanel);
                break;
            case ExitType.FontsPanel:
                StartCoroutine(PanelAnimationOut(fontsPanel.transform));
                break;
            case ExitType.TutorialPanel:
                StartCoroutine(PanelAnimationOut(tutorialPanel.transform));
                // Continues the first Play press that opened the tutorial; the flag is cleared
                // afterwards so later tutorial closes don't start the game.
                if (playTutorial)
                {
                    ClickPlayButton();
                    playTutorial = false;
                }

                break;
        }
    }

    /// <summary>
    /// Accepts -1 or 1; other values, and moves past the first or last page, do nothing.
    /// </summary>
    public void ClickSkinsPanelArrow(int direction)
    {
        if (direction == -1 && skinPanelShowingCurrentIndex > 0)
        {
            skinPanelShowingCurrentIndex--;
            CheckSkinsPanel();
        }
        else if (direction == 1 && skinPanelShowingCurrentIndex < spawnedSkinItems.Count - 1)
        {
            skinPanelShowingCurrentIndex++;
            CheckSkinsPanel();
        }
    }

    public void ClickKnifesPanelArrow(int direction)
    {
        if (direction == -1 && knifePanelShowingCurrentIndex > 0)
        {
            knifePanelShowingCurrentIndex--;
            CheckKnifesPanel();
        }
        else if (direction == 1 && knifePanelShowingCurrentIndex < spawnedKnifeItems.Count - 1)
        {
            knifePanelShowingCurrentIndex++;
            CheckKnifesPanel();
        }
    }

    public void ClickFontsPanelArrow(int direction)
    {
        if (direction == -1 && fontPanelShowingCurrentIndex > 0)
        {
            fontPanelShowingCurrentIndex--;
            CheckFontsPanel();
        }
        else if (direction == 1 && fontPanelShowingCurrentIndex < spawnedFontItems.Count - 1)
        {
            fontPanelShowingCurrentIndex++;
            CheckFontsPanel();
        }
    }

    public void ClickFreeCoinPanelArrow(int direction)
    {
        if (direction == -1 && freeCoinPanelShowingCurrentIndex > 0)
        {
            freeCoinPanelShowingCurrentIndex--;
            CheckFreeCoinPanel();
        }
        else if (direction == 1 && freeCoinPanelShowingCurrentIndex < spawnedFreeCoinItem.Count - 1)
        {
            freeCoinPanelShowingCurrentIndex++;
            CheckFreeCoinPanel();
        }
    }

    /// <summary>
    /// Either choice closes the panel and stores PopupRated as 1; only the store choice opens the
    /// Android URL first.
    /// </summary>
    public void ClickRateStarButton(bool goStore)
    {
        if (goStore)
        {
            Application.OpenURL(GameManager.instance.androidURL);
            StartCoroutine(PanelAnimationOut(rateUsPanel.transform));
        }
        else
        {
            StartCoroutine(PanelAnimationOut(rateUsPanel.transform));
        }

        PlayerPrefs.SetInt("PopupRated", 1);
    }

    /// <summary>
    /// Cycles through the languages before Max and wraps to English: from Portuguese, the last one,
    /// it returns to English.
    /// </summary>
    public void ClickLanguageButton()
    {
        if (currentLanguage < Languages.Max - 1)
        {
            currentLanguage++;
        }
        else
        {
            currentLanguage = Languages.English;
        }

        languageButton.image.sprite = localizationIcons[(int) currentLanguage];
        ChangeCurrentLanguage();
    }

    /// <summary>
    /// Values without a case, such as the third store type, open nothing.
    /// </summary>
    public void ClickStoreButton(int storeIndex)
    {
        switch ((StoreType) storeIndex)
        {
            case StoreType.GooglePlayStore:
                Application.OpenURL(GameManager.instance.googlePlayStoreUrl);
                break;
            case StoreType.AppStore:
                Application.OpenURL(GameManager.instance.AppStoreUrl);
                break;
        }
    }
}
