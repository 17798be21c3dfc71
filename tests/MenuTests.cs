/*
 * Menu tests drive the game through GameTest's helpers: launch, claim the daily bonus, click
 * buttons by name and step the engine. They then check PlayerPrefs, the encrypted coin count, UI
 * text and the lines printed to the console. The checks cover first-launch defaults, the daily
 * bonus schedule, game mode arrows, the tutorial and connection notice before a round, the shop,
 * social unlocks, skin colours, languages, the info buttons and JsonHelper.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LaunchSetsDefaultsSpawnsHiddenPlayersAndBuildsTheMenu()
    {
        ToMenu();
        // Each of the three starting items is expected to be owned, stored as 1, and selected as
        // the one in use.
        Assert.Equal(3, PlayerPrefs.GetInt("Skin0") + PlayerPrefs.GetInt("Knife0") + PlayerPrefs.GetInt("Font0"));
        Assert.Equal(("Skin0", "Knife0", "Font0"), (PlayerPrefs.GetString("UsedSkin"), PlayerPrefs.GetString("UsedKnife"), PlayerPrefs.GetString("UsedFont")));
        // Eight players are spawned up front and kept inactive until a round starts. Seven of them
        // are AI players that have a controller.
        Assert.Equal(8, Game.playerList.Count);
        Assert.All(Game.playerList, p => Assert.False(p.gameObject.activeSelf));
        Assert.Equal(7, Ais.Count(p => p.playerType == PlayerController.PlayerType.AI && p.aiController != null));
        Assert.Equal(2, Menu.spawnedSkinItems.Count);
        Assert.True(Shown("PlayButton"));
        Assert.Equal("Game Mode : FFA", TextOf("GameModeText"));
        // The 50 coins are the day-one bonus that ToMenu claims, since a fresh data folder starts
        // with no coins.
        Assert.Equal("50", TextOf("CoinText"));
        Assert.Contains("[push] OneSignal started", output.ToString());
        Assert.Contains("[ads] initialised", output.ToString());
    }

    [Fact]
    public void DailyBonusPaysTheDayAndMovesOn()
    {
        Launch();
        Assert.True(Shown("DailyBonusPanel"));
        // Items are zero-based, so index 2 is day 3.
        Assert.Equal("Day 3", Menu.spawnedDailyBonusItems[2].dayText.text);
        // Only the current day's claim button is active.
        Assert.Single(Engine.All<Button>(), b => b.name == "ClaimButton" && b.gameObject.activeInHierarchy);
        Click("ClaimButton");
        Assert.Equal(50, ZPlayerPrefs.GetInt("Coin"));
        // Claiming day 1 stores day 2. The second Launch keeps the same data folder, so the panel
        // stays hidden.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentDayValue"));
        Assert.False(Shown("DailyBonusPanel"));
        Launch();
        Assert.False(Shown("DailyBonusPanel"));
    }

    [Theory]
    [InlineData(1, 4, 4)]
    [InlineData(3, 4, 1)]
    [InlineData(1, 7, 7)]
    public void DailyBonusDayFollowsTheGapSinceTheLastClaim(int daysAgo, int storedDay, int activeDay)
    {
        // The stored day is kept when the last claim was one day ago (4 stays 4, 7 stays 7) and
        // restarts at 1 after three days. Claiming day d then stores d % 7 + 1, so day 4 gives 5
        // and day 7 wraps to 1.
        PlayerPrefs.SetString("LastPlayedTime", Convert.ToString(DateTime.Now.AddDays(-daysAgo)));
        PlayerPrefs.SetInt("CurrentDayValue", storedDay);
        Launch();
        Assert.True(Menu.spawnedDailyBonusItems[activeDay - 1].claimButton.activeSelf);
        Click("ClaimButton");
        Assert.Equal(Menu.spawnedDailyBonusItems[activeDay - 1].price, ZPlayerPrefs.GetInt("Coin"));
        Assert.Equal(activeDay % 7 + 1, PlayerPrefs.GetInt("CurrentDayValue"));
    }

    [Fact]
    public void GameModeArrowsWrapRound()
    {
        ToMenu();
        // Left from FFA wraps to Tag, so two clicks right go from Tag to FFA to Teams.
        Click("GameModeLeftButton");
        Assert.Equal("Game Mode : Tag", TextOf("GameModeText"));
        Click("GameModeRightButton");
        Click("GameModeRightButton");
        Assert.Equal("Game Mode : Teams", TextOf("GameModeText"));
        Assert.Equal(GameManager.GameMode.Teams, Game.currentGameMode);
    }

    [Fact]
    public void PlayShowsTheTutorialFirstThenTheRound()
    {
        ToMenu();
        Click("PlayButton");
        // The first Play opens the tutorial and sets FirstPlay to 1. Other tests set FirstPlay
        // themselves to skip the tutorial.
        Assert.True(Shown("TutorialPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay"));
        Click("TutorialExitButton");
        Assert.True(Shown("ConnectionText"));
        Step(1.2f);
        Assert.Equal(GameManager.GameState.Game, Game.currentGameState);
        Assert.True(Human.gameObject.activeSelf && Shown("FireButton"));
    }

    [Fact]
    public void PlayWithoutNetworkShowsTheConnectionNotice()
    {
        ToMenu();
        PlayerPrefs.SetInt("FirstPlay", 1);
        // Going offline after reaching the menu makes Play show the notice instead of starting a
        // round, and the game stays in the menu state.
        Application.internetReachability = NetworkReachability.NotReachable;
        Click("PlayButton");
        Step(1.2f);
        Assert.True(Shown("InternetConnectionNotification"));
        Assert.Equal(GameManager.GameState.Menu, Game.currentGameState);
        Click("ConnectionExitButton");
        Assert.True(Shown("PlayButton"));
    }

    [Fact]
    public void ShopBuysWithCoinsAndTheChoiceShowsInGame()
    {
        ToMenu();
        Click("KnifesButton");
        Click("KnifesRightArrow");
        // With the 50 starting coins Knife5 cannot be bought. It stays locked, its buy button
        // turns red, and the panel's exit button is blocked until about 1.3 s later.
        Click("Knife5/BuyButton");
        Assert.Equal(0, PlayerPrefs.GetInt("Knife5"));
        Assert.Equal(new Color(0.9f, 0.2f, 0.2f), Menu.spawnedKnifeItems[1].knifeItems[1].buyButton.image.color);
        Assert.False(Menu.knifePanelExitButton.interactable);
        Step(1.3f);
        Assert.True(Menu.knifePanelExitButton.interactable);
        // With 520 coins the purchase leaves 20, so Knife5 costs 500. The bought knife is equipped
        // at once and shown on the knifes button.
        ZPlayerPrefs.SetInt("Coin", 520);
        Click("Knife5/BuyButton");
        Assert.Equal((1, "Knife5", 20), (PlayerPrefs.GetInt("Knife5"), PlayerPrefs.GetString("UsedKnife"), ZPlayerPrefs.GetInt("Coin")));
        Assert.Equal("20", TextOf("CoinText"));
        Assert.Equal("Knife5", Menu.knifesButtonImage.sprite.name);
        Click("KnifesLeftArrow");
        // Picking Knife0 again afterwards is what the human's first knife shows in the round.
        Click("Knife0");
        Click("KnifesExitButton");
        PlayerPrefs.SetInt("FirstPlay", 1);
        Click("PlayButton");
        Step(1.2f);
        Assert.Equal("Knife0", Human.knives[0].thisRenderer.sprite.name);
    }

    [Fact]
    public void SocialButtonsUnlockItemsOneToFourAndOpenThePage()
    {
        ToMenu();
        Click("FontsButton");
        Click("FontsRightArrow");
        Assert.Equal("Twitter", Menu.spawnedFontItems[1].fontItems[0].customBuyButton.image.sprite.name);
        Click("FontsLeftArrow");
        // Font2's social button opens the YouTube page and equips the font at once, and the fonts
        // button text takes the font as well.
        Click("Font2/SocialButton");
        Assert.Contains("[open URL] https://www.youtube.com/evnerel", output.ToString());
        Assert.Equal("Font2", PlayerPrefs.GetString("UsedFont"));
        Assert.Equal("Font2", Menu.fontsButtonText.font.name);
    }

    [Fact]
    public void SkinColourArrowsStopAtTheEndsAndColourThePlayer()
    {
        ToMenu();
        Click("SkinsButton");
        // Eight clicks right from the first colour stop at index 5 and eight clicks left stop at
        // index 0, so the arrows clamp rather than wrap.
        for (int i = 0; i < 8; i++) Click("ColorRightButton");
        Assert.Equal(Game.inGameObjectColors[5], PlayerPrefsX.GetColor("Skin0Color"));
        Assert.Equal(Game.inGameObjectColors[5], Menu.skinsPlayerBodyImage.color);
        for (int i = 0; i < 8; i++) Click("ColorLeftButton");
        Assert.Equal(Game.inGameObjectColors[0], PlayerPrefsX.GetColor("Skin0Color"));
        Click("SkinsExitButton");
        PlayerPrefs.SetInt("FirstPlay", 1);
        Click("PlayButton");
        Step(1.2f);
        // The chosen colour also reaches the human's nickname in the round.
        Assert.Equal(Game.inGameObjectColors[0], Human.nickNameTextMesh.color);
    }

    [Fact]
    public void LanguageButtonCyclesTheElevenLanguages()
    {
        ToMenu();
        // One click moves from English to Chinese, and ten more, eleven in all, come back to
        // English.
        Click("LanguageButton");
        Assert.Equal("Chinese", Lean.Localization.LeanLocalization.CurrentLanguage);
        Assert.Equal("Chinese", Get<Button>(Menu, "languageButton").image.sprite.name);
        // The mode text is localised, so it differs from the English text while Chinese is set.
        Assert.NotEqual("Game Mode : FFA", TextOf("GameModeText"));
        for (int i = 0; i < 10; i++) Click("LanguageButton");
        Assert.Equal("English", Get<Button>(Menu, "languageButton").image.sprite.name);
        Assert.Equal("Game Mode : FFA", TextOf("GameModeText"));
    }

    [Fact]
    public void InfoTutorialLeaderboardStoreAndRateUsButtons()
    {
        ToMenu();
        Click("InfoButton");
        Click("InfoGooglePlayButton");
        Click("InfoAppStoreButton");
        Click("InfoExitButton");
        Click("TutorialButton");
        Assert.True(Shown("TutorialPanel"));
        Click("TutorialExitButton");
        Click("LeaderboardButton");
        Click("RateUsButton");
        // Rating sets PopupRated to 1. After 1.1 s none of the info, tutorial or rate-us panels
        // may still be shown, and the game must be in the menu state.
        Click("RateStarButton");
        Step(1.1f);
        Assert.False(Shown("InfoPanel") || Shown("TutorialPanel") || Shown("RateUsPanel"));
        Assert.Equal(GameManager.GameState.Menu, Game.currentGameState);
        Assert.Equal(1, PlayerPrefs.GetInt("PopupRated"));
        // Each button is expected to leave its line in the captured output: the two store URLs,
        // the leaderboard message and the Android URL.
        foreach (string line in new[] { "[open URL] " + Game.googlePlayStoreUrl, "[open URL] " + Game.AppStoreUrl, "[leaderboard] shown", "[open URL] " + Game.androidURL })
            Assert.Contains(line, output.ToString());
    }

    [Fact]
    public void JsonHelperReadsAndWritesArrays()
    {
        // FromJson reads a bare JSON array. The output of ToJson with true is read back by
        // FromJsonWrapped, and the name survives the round trip.
        var games = JsonHelper.FromJson<MyGamesData>("[{\"Name\":\"A\",\"IndexNo\":2,\"Visible\":1}]");
        Assert.Equal(("A", 2), (games[0].Name, games[0].IndexNo));
        Assert.Equal("A", JsonHelper.FromJsonWrapped<MyGamesData>(JsonHelper.ToJson(games, true))[0].Name);
    }
}
