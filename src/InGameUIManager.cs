/*
 * Runs the in-game HUD: the score text, a short blood flash, a scoreboard refreshed on a timer,
 * timed banner notifications, and the pause and statistics panels that slide in and out.
 * Initialize loads the localized format strings and starts calling CheckScoreBoard repeatedly.
 * EndGame or a tag-mode win stops those calls. Notification coroutines share notificationCount, so
 * only the newest one hides the banner. Panels are shown at local origin and hidden at y = 1080.
 * The statistics panel stores the earned coin and the ad bonus, which SuccessVideoAds later adds
 * together.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;

public class InGameUIManager : MonoBehaviour
{
    /// <summary>
    /// Static access point that other code and this class use through InGameUIManager.instance.
    /// </summary>
    public static InGameUIManager instance;
    public InGameUIManager()
    {
        // Assigned in the constructor rather than in Awake; the first instance constructed keeps
        // the slot, and later instances leave it unchanged.
        if (instance == null) { instance = this; }
    }

    [Header("Text Formats")]
    [SerializeField] string killNotificationTextFormat;
    [SerializeField] string TagModeEndNotificationTextFormat;
    [SerializeField] string playerStatisticPanelScoreTextFormat;
    [SerializeField] string playerStatisticPanelTotalKillsTextFormat;
    [SerializeField] string playerStatisticPanelTimeAliveTextFormat;
    [SerializeField] string playerStatisticPanelEarnedCoinTextFormat;
    [SerializeField] string playerStatisticPanelVideoAdsCoinTextFormat;
    [SerializeField] string scoreBoardTextFormat;
    [SerializeField] string scoreBoardTagModeTextFormat;

    [SerializeField] Text scoreText;
    [SerializeField] Image bloodImage;
    [SerializeField] GameObject fireButton;
    [SerializeField] GameObject moveArea;

    [Header("Other")]

    [SerializeField] int scoreBarCount;
    [SerializeField] Image[] scoreBarBackgrounds;
    [SerializeField] Text[] scoreBarTexts;
    [SerializeField] GameObject exitPanel;
    [SerializeField] GameObject playerStatisticPanel;
    [SerializeField] GameObject playerStatisticPanelVideoAdsButton;
    [SerializeField] GameObject ignoreRaycastPanel;
    [SerializeField] GameObject blackPanel;
    [SerializeField] Image customNotification;
    [SerializeField] Text customNotificationText;
    [SerializeField] Text playerStatisticPanelScoreText;
    [SerializeField] Text playerStatisticPanelTotalKillsText;
    [SerializeField] Text playerStatisticPanelTimeAliveText;
    [SerializeField] Text playerStatisticPanelEarnedCoinText;
    [SerializeField] Text playerStatisticPanelVideoAdsCoinText;

    /// <summary>
    /// Both coin values are written by ShowPlayerStatisticPanel only when the ad button is offered,
    /// and are read later by the ad button and SuccessVideoAds.
    /// </summary>
    int currentVideoAdsCoin;
    int currentEarnedCoin;
    /// <summary>
    /// Serial counter for notifications; each banner coroutine compares its own number against it
    /// before hiding the banner.
    /// </summary>
    int notificationCount;
    public enum NotificationType
    {
        /// <summary>
        /// CustomNotification sets neither color nor text, so the banner keeps its previous color
        /// and gets null text.
        /// </summary>
        KillNotification,
        TagModeEndNotification,
        CustomNotification
    }

    [HideInInspector]
    public bool isClickedMoveJoystick;
    [HideInInspector]
    public Vector2? moveJoystickLastPos = null;

    public VirtualJoystick moveJoystick;
    /// <summary>
    /// The default color is used for kill banners and for resetting rows. Red and blue color team
    /// rows. All four colors are used for tag-mode rows and win banners.
    /// </summary>
    public Color scoreBoardDefaultColor;
    public Color scoreBoardRedColor;
    public Color scoreBoardBlueColor;
    public Color scoreBoardGreenColor;
    public Color scoreBoardPurpleColor;
    public Button pauseButton;


    #region Functions

    #region Private Functions

    /// <summary>
    /// Sets the banner color and text for the given type, waits 2 seconds, then hides the banner
    /// unless a newer notification has started. For a tag-mode win it then ends the match. name is
    /// only used by kill notifications, and winColor only by tag-mode end notifications.
    /// </summary>
    IEnumerator ShowCustomNotificationAnim(NotificationType type, string name = null, PlayerController.TagModeColor winColor = PlayerController.TagModeColor.Red)
    {
        customNotification.gameObject.SetActive(true);
        // Pre-increment gives each banner a unique number; the current count always equals the
        // newest banner's number.
        int mNotificationNo = ++notificationCount;

        string mNotificationText = null;
        Boolean endGame = false;
        string mWinColorText = null;

        switch (type)
        {
            case NotificationType.KillNotification:

                customNotification.color = scoreBoardDefaultColor;
                mNotificationText = string.Format(killNotificationTextFormat, name);
                endGame = false;
                break;


            case NotificationType.TagModeEndNotification:

                switch (winColor)
                {
                    case PlayerController.TagModeColor.Blue:
                        customNotification.color = scoreBoardBlueColor;
                        mWinColorText = Lean.Localization.LeanLocalization.GetTranslationText("BLUE");
                        break;

                    case PlayerController.TagModeColor.Red:
                        customNotification.color = scoreBoardRedColor;
                        mWinColorText = Lean.Localization.LeanLocalization.GetTranslationText("RED");
                        break;

                    case PlayerController.TagModeColor.Green:
                        customNotification.color = scoreBoardGreenColor;
                        mWinColorText = Lean.Localization.LeanLocalization.GetTranslationText("GREEN");
                        break;

                    case PlayerController.TagModeColor.Purple:
                        customNotification.color = scoreBoardPurpleColor;
                        mWinColorText = Lean.Localization.LeanLocalization.GetTranslationText("PURPLE");
                        break;
                }
                // The localized color name fills {0} of the win format.
                mNotificationText = string.Format(TagModeEndNotificationTextFormat, mWinColorText);
                endGame = true;

                break;

            case NotificationType.CustomNotification:
                break;
        }
        customNotificationText.text = mNotificationText;

        yield return new WaitForSeconds(2f);
        // A banner hides only if no later banner replaced it. Example: banner 1 at t=0 and banner
        // 2 at t=1.5. At t=2 banner 1 sees count 2, not 1, and leaves the banner up. Banner 2
        // hides it at t=3.5.
        if (mNotificationNo == notificationCount)
        {
            customNotification.gameObject.SetActive(false);
        }

        //Stops The Game
        if (endGame)
        {
            // For a tag win, after the 2-second display, every player still active in the
            // hierarchy gets TakingDamage(null). Then lastGameMode is set to Last.
            List<PlayerController> mPlayerList = GameManager.instance.playerList;
            for (int i = 0; i < mPlayerList.Count; i++)
            {
                if (mPlayerList[i].gameObject.activeInHierarchy)
                {
                    mPlayerList[i].TakingDamage(null);
                }
            }

            GameManager.instance.lastGameMode = GameManager.GameMode.Last;
        }
    }

    /// <summary>
    /// Slides a panel toward local origin while the raycast-blocking panel is up. The black
    /// backdrop stays on after the slide ends.
    /// </summary>
    IEnumerator PanelAnimationIn(Transform panelTransform)
    {
        ignoreRaycastPanel.SetActive(true);
        blackPanel.SetActive(true);
        Vector2 mNewPosition = Vector2.zero;

        // t grows by the frame time, so each frame moves an increasing fraction of the remaining
        // distance. The loop runs about one second, or less if the position arrives earlier.
        for (float t = 0f; t < 1f; t += Time.deltaTime * 1f)
        {
            if (panelTransform != null)
            {
                panelTransform.transform.localPosition = Vector2.Lerp(panelTransform.transform.localPosition, mNewPosition, t);
            }

            // Unity's Vector2 equality is approximate, so a position close enough to the target
            // also ends the loop early.
            if ((Vector2)panelTransform.transform.localPosition == mNewPosition) { break; }

            yield return null;
        }

        ignoreRaycastPanel.SetActive(false);
    }

    /// <summary>
    /// Mirrors PanelAnimationIn but moves toward y = 1080 and drops the black backdrop at the
    /// start. It then deactivates the panel and lifts the raycast panel.
    /// </summary>
    IEnumerator PanelAnimationOut(Transform panelTransform)
    {
        ignoreRaycastPanel.SetActive(true);
        blackPanel.SetActive(false);

        Vector2 mNewPosition = Vector2.zero;
        // Same hidden position that ShowPlayerStatisticPanel and
        // ClickPlayerStatisticPanelExitButton assign directly.
        mNewPosition.y = 1080f;

        for (float t = 0f; t < 1f; t += Time.deltaTime * 1f)
        {
            if (panelTransform != null)
            {
                panelTransform.transform.localPosition = Vector2.Lerp(panelTransform.transform.localPosition, mNewPosition, t);
            }

            if ((Vector2)panelTransform.transform.localPosition == mNewPosition) { break; }

            yield return null;
        }

        // Deactivated only after the slide, so the panel is seen moving away.
        panelTransform.gameObject.SetActive(false);
        ignoreRaycastPanel.SetActive(false);
    }

    /// <summary>
    /// Called repeatedly through InvokeRepeating while a match runs, and redraws the scoreboard for
    /// the current mode. FFA and Teams rank players by score. Tag mode counts players per tag color
    /// instead and may declare a winner.
    /// </summary>
    void CheckScoreBoard()
    {
        switch (GameManager.instance.currentGameMode)
        {
            case GameManager.GameMode.FFA:
                // Ranking is a fresh descending sort by currentScore on every refresh.
                List<PlayerController> mFFAOrderedPlayerList = GameManager.instance.playerList.OrderByDescending(player => player.currentScore).ToList();
                Boolean mIsPlayerInTopList = false;
                // Rows before the last show ranks 1 to scoreBarCount - 1; any row holding a
                // Player-type entry is colored green.
                for (int i = 0; i < (scoreBarCount - 1); i++)
                {
                    scoreBarTexts[i].text = string.Format(scoreBoardTextFormat, i + 1, mFFAOrderedPlayerList[i].name, mFFAOrderedPlayerList[i].currentScore);
                    if (mFFAOrderedPlayerList[i].playerType == PlayerController.PlayerType.Player)
                    {
                        mIsPlayerInTopList = true;
                        scoreBarTexts[i].color = Color.green;
                    }
                    else
                    {
                        scoreBarTexts[i].color = Color.white;
                    }
                }
                // Rank is 1-based; IndexOf returns -1 when playerInGame is not in the list, giving
                // 0.
                int mPlayerRank = mFFAOrderedPlayerList.IndexOf(GameManager.instance.playerInGame) + 1;
                // If the local player is already visible, the last row shows the next-ranked
                // entry. Otherwise it shows the local player's own rank. Example with
                // scoreBarCount 5 and the player ranked 9th: rows show 1–4, then a green "9" row.
                if (mIsPlayerInTopList)
                {
                    scoreBarTexts[scoreBarCount - 1].text = string.Format(scoreBoardTextFormat, scoreBarCount, mFFAOrderedPlayerList[scoreBarCount - 1].name, mFFAOrderedPlayerList[scoreBarCount - 1].currentScore);
                    scoreBarTexts[scoreBarCount - 1].color = Color.white;
                }
                else
                {
                    scoreBarTexts[scoreBarCount - 1].text = string.Format(scoreBoardTextFormat, mPlayerRank, GameManager.instance.playerInGame.name, GameManager.instance.playerInGame.currentScore);
                    scoreBarTexts[scoreBarCount - 1].color = Color.green;
                }

                break;
            case GameManager.GameMode.Teams:
                List<PlayerController> mTeamOrderedPlayerList = GameManager.instance.playerList.OrderByDescending(player => player.currentScore).ToList();
                Boolean mIsPlayerInTeamsTopList = false;

                for (int i = 0; i < (scoreBarCount - 1); i++)
                {
                    scoreBarTexts[i].text = string.Format(scoreBoardTextFormat, i + 1, mTeamOrderedPlayerList[i].name, mTeamOrderedPlayerList[i].currentScore);
                    if (mTeamOrderedPlayerList[i].playerType == PlayerController.PlayerType.Player)
                    {
                        mIsPlayerInTeamsTopList = true;
                        scoreBarTexts[i].color = Color.green;
                    }
                    else
                    {
                        scoreBarTexts[i].color = Color.white;
                    }

                    // Any team color other than Blue gets the red background.
                    if (mTeamOrderedPlayerList[i].currentTeamModeColor == PlayerController.TeamModeColor.Blue)
                    {
                        scoreBarBackgrounds[i].color = scoreBoardBlueColor;
                    }
                    else
                    {
                        scoreBarBackgrounds[i].color = scoreBoardRedColor;
                    }
                }

                int mTeamsPlayerRank = mTeamOrderedPlayerList.IndexOf(GameManager.instance.playerInGame) + 1;
                if (mIsPlayerInTeamsTopList)
                {
                    scoreBarTexts[scoreBarCount - 1].text = string.Format(scoreBoardTextFormat, scoreBarCount, mTeamOrderedPlayerList[scoreBarCount - 1].name, mTeamOrderedPlayerList[scoreBarCount - 1].currentScore);
                    scoreBarTexts[scoreBarCount - 1].color = Color.white;
                    if (mTeamOrderedPlayerList[scoreBarCount - 1].currentTeamModeColor == PlayerController.TeamModeColor.Blue)
                    {
                        scoreBarBackgrounds[scoreBarCount - 1].color = scoreBoardBlueColor;
                    }
                    else
                    {
                        scoreBarBackgrounds[scoreBarCount - 1].color = scoreBoardRedColor;
                    }
                }
                else
                {
                    scoreBarTexts[scoreBarCount - 1].text = string.Format(scoreBoardTextFormat, mTeamsPlayerRank, GameManager.instance.playerInGame.name, GameManager.instance.playerInGame.currentScore);
                    scoreBarTexts[scoreBarCount - 1].color = Color.green;
                    if (GameManager.instance.playerInGame.currentTeamModeColor == PlayerController.TeamModeColor.Blue)
                    {
                        scoreBarBackgrounds[scoreBarCount - 1].color = scoreBoardBlueColor;
                    }
                    else
                    {
                        scoreBarBackgrounds[scoreBarCount - 1].color = scoreBoardRedColor;
                    }
                }
                break;
            case GameManager.GameMode.Tag:
                // A count is seeded with 0 for every TagModeColor value, so colors with no players
                // still get a row. The row index follows the dictionary's key order.
                Dictionary<PlayerController.TagModeColor, int> mTagPlayerCountDictionary = Enum.GetValues(typeof(PlayerController.TagModeColor))
                    .Cast<PlayerController.TagModeColor>()
                    .ToDictionary(t => t, z => 0);

                for (int i = 0; i < GameManager.instance.playerList.Count; i++)
                {
                    // currentTagModeColor must be a defined enum value, or the indexer has no
                    // entry to increment.
                    mTagPlayerCountDictionary[GameManager.instance.playerList[i].currentTagModeColor] += 1;
                }

                // Rows are written for every enum value. Rows beyond tagModeColorCount stay hidden
                // because InitScoreBoard deactivated them.
                for (int i = 0; i < mTagPlayerCountDictionary.Count; i++)
                {
                    switch (mTagPlayerCountDictionary.Keys.ElementAt(i))
                    {
                        case PlayerController.TagModeColor.Blue:
                            scoreBarBackgrounds[i].color = scoreBoardBlueColor;
                            scoreBarTexts[i].text = string.Format(scoreBoardTagModeTextFormat, Lean.Localization.LeanLocalization.GetTranslationText("BLUE"), mTagPlayerCountDictionary.Values.ElementAt(i));
                            scoreBarTexts[i].color = Color.white;
                            break;
                        case PlayerController.TagModeColor.Red:
                            scoreBarBackgrounds[i].color = scoreBoardRedColor;
                            scoreBarTexts[i].text = string.Format(scoreBoardTagModeTextFormat, Lean.Localization.LeanLocalization.GetTranslationText("RED"), mTagPlayerCountDictionary.Values.ElementAt(i));
                            scoreBarTexts[i].color = Color.white;
                            break;
                        case PlayerController.TagModeColor.Green:
                            scoreBarBackgrounds[i].color = scoreBoardGreenColor;
                            scoreBarTexts[i].text = string.Format(scoreBoardTagModeTextFormat, Lean.Localization.LeanLocalization.GetTranslationText("GREEN"), mTagPlayerCountDictionary.Values.ElementAt(i));
                            scoreBarTexts[i].color = Color.white;
                            break;
                        case PlayerController.TagModeColor.Purple:
                            scoreBarBackgrounds[i].color = scoreBoardPurpleColor;
                            scoreBarTexts[i].text = string.Format(scoreBoardTagModeTextFormat, Lean.Localization.LeanLocalization.GetTranslationText("PURPLE"), mTagPlayerCountDictionary.Values.ElementAt(i));
                            scoreBarTexts[i].color = Color.white;
                            break;
                    }

                    // A color has won once it holds at least playerCount players.
                    if (mTagPlayerCountDictionary.Values.ElementAt(i) >= GameManager.instance.playerCount)
                    {
                        ShowCustomNotification(NotificationType.TagModeEndNotification, null, mTagPlayerCountDictionary.Keys.ElementAt(i));
                        // Stops further refreshes; the notification coroutine ends the match 2
                        // seconds later. The loop still finishes the remaining colors in this
                        // pass.
                        CancelInvoke("CheckScoreBoard");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Translation keys are the English format strings themselves, so translations must keep the
    /// same placeholders.
    /// </summary>
    void CheckLocalizationTextFormat()
    {
        killNotificationTextFormat = Lean.Localization.LeanLocalization.GetTranslationText("Killed : {0}");
        playerStatisticPanelEarnedCoinTextFormat = Lean.Localization.LeanLocalization.GetTranslationText("Earned Coin : {0}");
        playerStatisticPanelScoreTextFormat = Lean.Localization.LeanLocalization.GetTranslationText("Score : {0}");
        playerStatisticPanelTimeAliveTextFormat = Lean.Localization.LeanLocalization.GetTranslationText("Time Alive : {0}:{1}:{2}");
        playerStatisticPanelTotalKillsTextFormat = Lean.Localization.LeanLocalization.GetTranslationText("Total Kills : {0}");
        scoreBoardTagModeTextFormat = Lean.Localization.LeanLocalization.GetTranslationText("{0} - {1} Player");
        TagModeEndNotificationTextFormat = Lean.Localization.LeanLocalization.GetTranslationText("{0} Has Won The Game !");
    }
    #endregion

    #region Public Functions

    public void Initialize()
    {
        // The first refresh runs after 0.1 s, after the formats below are loaded, and then every
        // 1.25 s. Each Initialize call adds another repeating invoke; CancelInvoke in EndGame
        // removes all of them.
        InvokeRepeating("CheckScoreBoard", 0.1f, 1.25f);
        CheckLocalizationTextFormat();

        moveJoystick.gameObject.SetActive(true);
        fireButton.SetActive(true);
    }

    public void EndGame()
    {
        CancelInvoke("CheckScoreBoard");
    }

    public void ShowCustomNotification(NotificationType type, string name = null, PlayerController.TagModeColor winColor = PlayerController.TagModeColor.Red)
    {
        StartCoroutine(ShowCustomNotificationAnim(type, name, winColor));
    }

    /// <summary>
    /// Shows the end-of-match statistics panel, sliding it in and hiding the exit panel at once. It
    /// fills score, kills, coin and time alive. It may offer a rewarded video for a coin bonus.
    /// </summary>
    public void ShowPlayerStatisticPanel(int score, int totalKills, float timeAlive, int earnedCoin)
    {
        playerStatisticPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(playerStatisticPanel.transform));

        //First disable exit panel
        if (exitPanel.activeInHierarchy)
        {
            exitPanel.SetActive(false);
            exitPanel.transform.localPosition = new Vector2(0, 1080);
        }
        playerStatisticPanelScoreText.text = string.Format(playerStatisticPanelScoreTextFormat, score);
        playerStatisticPanelTotalKillsText.text = string.Format(playerStatisticPanelTotalKillsTextFormat, totalKills);
        playerStatisticPanelEarnedCoinText.text = string.Format(playerStatisticPanelEarnedCoinTextFormat, earnedCoin);

        // Time alive is split into two-digit parts. Example: 3725.4 s gives hours 01, minutes 62 %
        // 60 = 02, and seconds 3725 % 60 = 05. Hours wrap at 24.
        string mHours = ((int)(timeAlive / 3600) % 24).ToString("00");
        string mMinutes = ((int)(timeAlive / 60) % 60).ToString("00");
        string mSeconds = (((int)timeAlive) % 60).ToString("00");
        playerStatisticPanelTimeAliveText.text = string.Format(playerStatisticPanelTimeAliveTextFormat, mHours, mMinutes, mSeconds);

        playerStatisticPanelVideoAdsButton.SetActive(false);

        // The bonus is 23% of earned coin, rounded. Example: 100 gives 23, so no button is shown.
        // 109 gives 25.07, rounded to 25, which qualifies.
        int mAwardedCoinAmount = Mathf.RoundToInt(earnedCoin * 0.23f);

        if (mAwardedCoinAmount >= 25)
        {
            // The button appears only when a rewarded video is available. Otherwise it stays
            // hidden from the earlier SetActive(false), and the stored coin values keep whatever
            // they held before.
            if (AdsManager.instance.CheckAdmobRewardedVideo())
            {
                playerStatisticPanelVideoAdsButton.SetActive(true);
                playerStatisticPanelVideoAdsCoinText.text = string.Format(playerStatisticPanelVideoAdsCoinTextFormat, mAwardedCoinAmount);
                currentEarnedCoin = earnedCoin;
                currentVideoAdsCoin = mAwardedCoinAmount;
            }
        }
        else
        {
            playerStatisticPanelVideoAdsButton.SetActive(false);
        }
    }

    /// <summary>
    /// Activates and resets scoreboard rows for the current mode; call it before the periodic
    /// refresh draws over them. Tag mode shows only as many rows as there are tag colors.
    /// </summary>
    public void InitScoreBoard()
    {
        switch (GameManager.instance.currentGameMode)
        {
            case GameManager.GameMode.FFA:
                for (int i = 0; i < scoreBarBackgrounds.Length; i++)
                {
                    scoreBarBackgrounds[i].gameObject.SetActive(true);
                    scoreBarBackgrounds[i].color = scoreBoardDefaultColor;
                }
                break;
            case GameManager.GameMode.Teams:
                for (int i = 0; i < scoreBarBackgrounds.Length; i++)
                {
                    scoreBarBackgrounds[i].gameObject.SetActive(true);
                    scoreBarBackgrounds[i].color = scoreBoardDefaultColor;
                }
                break;
            case GameManager.GameMode.Tag:
                for (int i = 0; i < scoreBarBackgrounds.Length; i++)
                {
                    if (i < GameManager.instance.tagModeColorCount)
                    {
                        scoreBarBackgrounds[i].gameObject.SetActive(true);
                        scoreBarBackgrounds[i].color = scoreBoardDefaultColor;
                    }
                    else
                    {
                        scoreBarBackgrounds[i].gameObject.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hides the ad button and shows the sum of the stored values, for example 109 + 25 = 134. It
    /// changes only the displayed text.
    /// </summary>
    public void SuccessVideoAds()
    {
        playerStatisticPanelVideoAdsButton.SetActive(false);

        int mTotalCoin = currentEarnedCoin + currentVideoAdsCoin;
        playerStatisticPanelEarnedCoinText.text = string.Format(playerStatisticPanelEarnedCoinTextFormat, mTotalCoin);
    }

    /// <summary>
    /// Copies the local player's current score into the HUD text.
    /// </summary>
    public void CheckScoreText()
    {
        scoreText.text = GameManager.instance.playerInGame.currentScore.ToString();
    }

    /// <summary>
    /// Shows the blood overlay for 0.5 s. Each call schedules its own disable, so the earliest one
    /// wins. Hits at t=0 and t=0.3 both end at t=0.5.
    /// </summary>
    public void ShowBloodImage()
    {
        bloodImage.gameObject.SetActive(true);
        Invoke("DisableBloodImage", 0.5f);
    }

    public void DisableBloodImage()
    {
        bloodImage.gameObject.SetActive(false);
    }
    #endregion

    #region Button Functions

    /// <summary>
    /// Slides in the exit panel; nothing here stops the match.
    /// </summary>
    public void ClickPauseButton()
    {
        exitPanel.SetActive(true);
        StartCoroutine(PanelAnimationIn(exitPanel.transform));
    }

    /// <summary>
    /// A true answer calls TakingDamage(null) on the local player. The panel slides out for either
    /// answer.
    /// </summary>
    public void ClickExitPanelAnswer(Boolean answer)
    {
        if (answer)
        {
            GameManager.instance.playerInGame.TakingDamage(null);
        }
        StartCoroutine(PanelAnimationOut(exitPanel.transform));
    }

    public void ClickPlayerStatisticPanelVideoAdsButton()
    {
        // Passes the bonus stored by ShowPlayerStatisticPanel. Showing the new total is left to
        // SuccessVideoAds.
        AdsManager.instance.ShowAdmobRewardedVideoAds(AdsManager.VideoAdType.EndGame, currentVideoAdsCoin);
    }

    /// <summary>
    /// Leaves the match screen. The panel and backdrop are hidden and the panel reset to y = 1080.
    /// The state goes to Menu, scoreboard refreshes stop, and the menu UI is activated and
    /// initialized. Deactivating this object last also stops its running coroutines, such as a
    /// pending notification.
    /// </summary>
    public void ClickPlayerStatisticPanelExitButton()
    {
        playerStatisticPanel.SetActive(false);
        blackPanel.SetActive(false);
        playerStatisticPanel.transform.localPosition = new Vector2(0, 1080);
        GameManager.instance.currentGameState = GameManager.GameState.Menu;
        EndGame();
        MenuUIManager.instance.gameObject.SetActive(true);
        MenuUIManager.instance.Initialize();
        gameObject.SetActive(false);
    }

    public void ClickFireButton()
    {
        // Forwards the fire input to the local player.
        GameManager.instance.playerInGame.Fire();
    }
    #endregion
    #endregion
}
