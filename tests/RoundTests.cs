/*
 * Tests that play whole rounds through the GameTest helpers and check the round's rules. The rules
 * covered are steering, eating and throwing, which hits hurt in each mode, shields and hearts, XP
 * drops and respawn, the scoreboard, tag victory, end-of-round payouts and saved high scores, and
 * ending a round on lost focus or lost connection. Each test starts a round, advances time with
 * Step, and then asserts on player fields, UI text, saved prefs or the captured log output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    /// <summary>
    /// Calls the victim's collision handler directly with the thrower's first knife as the collider
    /// and a single contact point, so a hit lands without any physics.
    /// </summary>
    private static void Hit(PlayerController victim, PlayerController thrower) =>
        Call(victim, "OnCollisionEnter2D", new Collision2D { collider = thrower.knives[0].thisCollider, contacts = new ContactPoint2D[1] });

    // The AI players stand still: the round's own rules are driven by hand.
    private static void StartQuietRound(GameManager.GameMode mode)
    {
        StartRound(mode, true);
        foreach (PlayerController player in Game.playerList)
        {
            // With no shield and one heart, a single Hit kills. A test that needs the victim to
            // survive sets isHaveShield or health back itself.
            player.isHaveShield = false;
            player.currentHealth = 1;
        }
    }

    [Fact]
    public void NicknameShowsOverThePlayer()
    {
        ToMenu();
        Menu.nameInputField.text = "Bob";
        // Set along with the typed name before Play; the 1.2 s Step after it is the same wait used
        // after Play elsewhere.
        PlayerPrefs.SetInt("FirstPlay", 1);
        Click("PlayButton");
        Step(1.2f);
        Assert.Equal("Bob", Human.nickNameTextMesh.text);
        Assert.True(Human.nickNameTextMesh.gameObject.activeInHierarchy);
    }

    [Fact]
    public void PlayerSteersThrowsAndEats()
    {
        StartRound(GameManager.GameMode.FFA, true);
        // Hides every AI so that nothing but the human can move, collide or eat.
        foreach (PlayerController ai in Ais) ai.gameObject.SetActive(false);
        Human.transform.position = Vector3.zero;
        Get<Rigidbody2D>(Human, "rb").velocity = Vector2.zero;
        // The second press is 200 px right of the first on the same row, so the human should head
        // along +x with almost no y drift.
        Input.Press(new Vector3(960f, 540f, 0f));
        Step(0.1f);
        Input.Press(new Vector3(1160f, 540f, 0f));
        Step(1f);
        Input.Release();
        Assert.True(Human.transform.position.x > 3f && System.Math.Abs(Human.transform.position.y) < 0.5f);
        // The camera has to track the human's x to 3 decimal places.
        Assert.Equal(Human.transform.position.x, Camera.main.transform.position.x, 3);
        // Takes the first active Food collider and moves it onto the human, so the eat happens on
        // the next Step.
        GameObject food = Engine.All<Collider2D>().First(c => c.gameObject.CompareTag("Food") && c.gameObject.activeInHierarchy).gameObject;
        food.transform.position = Human.transform.position;
        Step(0.1f);
        Assert.False(food.activeSelf);
        Assert.True(Human.currentScore > 0);
        Assert.Equal(Human.currentScore.ToString(), TextOf("ScoreText"));
        Click("FireButton");
        Step(0.1f);
        // After firing, knife 0 leaves the hand for knivesParent at over 10 units/s, and knife 1
        // is now held in the hand.
        Assert.Equal(Game.knivesParent, Human.knives[0].transform.parent);
        Assert.True(Human.knives[0].rb.velocity.magnitude > 10f);
        Assert.Equal(Human.handTransform, Human.knives[1].transform.parent);
        Step(3f);
        // About 3 s later the thrown knife's x scale is back at the default size to 2 decimals.
        Assert.Equal(Human.defaultKnifeSize.x, Human.knives[0].transform.localScale.x, 2);
    }

    [Fact]
    public void AiPlayersRoamAndThrowAtTheNearestOpponent()
    {
        StartRound(GameManager.GameMode.FFA, true);
        PlayerController ai = Ais[0];
        foreach (PlayerController other in Ais.Skip(1)) other.gameObject.SetActive(false);
        ai.transform.position = Vector3.zero;
        Human.transform.position = new Vector3(30f, 30f, 0f);
        // Enables UpdateManager so that this AI acts. The human starts 30 units away on each axis,
        // and no throw is expected while it is that far.
        UpdateManager.instance.enabled = true;
        Step(2f);
        Assert.NotEqual(Vector3.zero, ai.transform.position);
        Assert.DoesNotContain(ai.knives, k => k.transform.parent == Game.knivesParent);
        Human.transform.position = ai.transform.position + new Vector3(6f, 0f, 0f);
        // Polls for at most 150 × 0.02 s = 3 s, stopping as soon as any of the AI's knives is
        // parented to knivesParent.
        for (int i = 0; i < 150 && !ai.knives.Any(k => k.transform.parent == Game.knivesParent); i++) Step(0.02f);
        Knife thrown = ai.knives.First(k => k.transform.parent == Game.knivesParent);
        // The throw must point within 30° of the human, who now stands 6 units to the AI's right.
        Assert.True(Vector2.Angle(thrown.rb.velocity, Human.transform.position - ai.transform.position) < 30f);
    }

    [Theory]
    [InlineData(GameManager.GameMode.FFA, true, true)]
    [InlineData(GameManager.GameMode.Teams, true, false)]
    [InlineData(GameManager.GameMode.Teams, false, true)]
    [InlineData(GameManager.GameMode.Tag, true, false)]
    [InlineData(GameManager.GameMode.Tag, false, true)]
    public void KnivesHurtOnlyOpponentsOfTheMode(GameManager.GameMode mode, bool sameSide, bool hurt)
    {
        StartQuietRound(mode);
        PlayerController victim = Ais[0], thrower = Ais[1];
        // Casting 0 gives the victim the zero value of each colour enum. The thrower then either
        // matches it or takes Red and Green.
        victim.currentTeamModeColor = 0;
        victim.currentTagModeColor = victim.temporaryTagModeColor = 0;
        thrower.currentTeamModeColor = sameSide ? 0 : PlayerController.TeamModeColor.Red;
        thrower.currentTagModeColor = sameSide ? 0 : PlayerController.TagModeColor.Green;
        victim.currentScore = 1000;
        int throwerScore = thrower.currentScore;
        Hit(victim, thrower);
        // A kill zeroes the victim's 1000 score, and the thrower gains 480 from it. A blocked hit
        // changes neither score.
        Assert.Equal(hurt ? 0 : 1000, victim.currentScore);
        Assert.Equal(hurt ? throwerScore + 480 : throwerScore, thrower.currentScore);
        // In Tag the killed victim's temporary colour becomes the thrower's Green.
        Assert.Equal(hurt && mode == GameManager.GameMode.Tag ? PlayerController.TagModeColor.Green : 0, victim.temporaryTagModeColor);
        Step(2f);
        Assert.Equal(!hurt, victim.gameObject.activeSelf);
    }

    [Fact]
    public void ShieldAndHeartsSaveAPlayerAndKillsEarnHearts()
    {
        StartQuietRound(GameManager.GameMode.FFA);
        PlayerController victim = Ais[0];
        victim.isHaveShield = true;
        // The first hit is absorbed by the shield. Once the shield is off and an extra heart
        // added, the second hit only takes health back to 1.
        Hit(victim, Human);
        victim.isHaveShield = false;
        victim.IncreaseHealth();
        Hit(victim, Human);
        Assert.Equal(1, victim.currentHealth);
        Assert.Equal(0, Human.totalKill);
        Hit(victim, Human);
        Assert.Equal((1, 1), (Human.totalKill, Human.killCounter));
        Assert.Equal("Killed : " + victim.name, Get<UnityEngine.UI.Text>(InGame, "customNotificationText").text);
        Assert.True(Shown("BloodImage"));
        // Kills the other six AIs one by one. With the first kill already counted these are kills
        // two to seven, and health reads 2 after kills 2–4 and 3 after kills 5–7.
        int[] heartsAfterKills = Ais.Skip(1).Select(ai => { Hit(ai, Human); return Human.currentHealth; }).ToArray();
        Assert.Equal(new[] { 2, 2, 2, 3, 3, 3 }, heartsAfterKills);
        // The number of active children under HeartPanel must equal the three hearts.
        Assert.Equal(3, Human.transform.GetComponentsInChildren<Transform>().Count(t => t.parent?.name == "HeartPanel" && t.gameObject.activeSelf));
    }

    [Fact]
    public void DeadPlayersDropXpFoodAndAiComeBackAfterEightSeconds()
    {
        StartQuietRound(GameManager.GameMode.FFA);
        PlayerController ai = Ais[0];
        ai.currentScore = 1000;
        // A null attacker is enough to kill a one-heart AI. Its score of 1000 is dropped as five
        // XpFood objects worth 30 each.
        ai.TakingDamage(null);
        XpFood[] dropped = ai.myXpFoods.Where(x => x.gameObject.activeSelf).ToArray();
        Assert.Equal(5, dropped.Length);
        Assert.All(dropped, x => Assert.Equal(30, x.xpValue));
        Step(2f);
        Assert.False(ai.gameObject.activeSelf);
        int scoreBefore = Human.currentScore;
        XpFood left = dropped.First(x => x.gameObject.activeSelf);
        Human.transform.position = left.transform.position;
        Step(0.1f);
        Assert.False(left.gameObject.activeSelf);
        // Eating one drop must raise the human's score by at least 27.
        Assert.True(Human.currentScore - scoreBefore >= 27);
        // The AI is still down 8.1 s after dying and back by 9.6 s, restarting in its patrol
        // state.
        Step(6f);
        Assert.False(ai.gameObject.activeSelf);
        Step(1.5f);
        Assert.True(ai.gameObject.activeSelf);
        Assert.Equal(ai.aiController.patrolState, ai.aiController.currentState);
    }

    [Fact]
    public void ScoreBoardShowsTheTopPlayersOrTheTeams()
    {
        StartQuietRound(GameManager.GameMode.FFA);
        // Scores run from 0 to 7000 by list index, so playerList[7] leads and the human, with 0,
        // is last.
        for (int i = 0; i < 8; i++) Game.playerList[i].currentScore = 1000 * i;
        Step(1.3f);
        UnityEngine.UI.Text[] rows = Get<UnityEngine.UI.Text[]>(InGame, "scoreBarTexts");
        Assert.StartsWith("1. " + Game.playerList[7].name + " : 7", rows[0].text);
        // The board shows four top rows. The fifth row, rows[4], is the human's own rank 8,
        // coloured green.
        Assert.StartsWith("8. " + Human.name + " : ", rows[4].text);
        Assert.Equal(Color.green, rows[4].color);
        Human.currentScore = 99999;
        Step(1.3f);
        // With the human top, rows[4] shows fifth place: players 7, 6 and 5 come next, then
        // playerList[4] at 4000.
        Assert.Equal("5. " + Game.playerList[4].name + " : 4000", rows[4].text);
        Click("PauseButton");
        Click("ExitYesButton");
        Step(2f);
        Click("StatisticExitButton");
        Game.currentGameMode = GameManager.GameMode.Teams;
        Click("PlayButton");
        Step(1.2f);
        for (int i = 0; i < 8; i++) Game.playerList[i].currentScore = 1000 * i;
        Step(1.3f);
        UnityEngine.UI.Image[] bars = Get<UnityEngine.UI.Image[]>(InGame, "scoreBarBackgrounds");
        // Teams splits the eight players into two sides of four.
        Assert.Equal(4, Game.playerList.Count(p => p.currentTeamModeColor == Human.currentTeamModeColor));
        Color topTeam = Game.playerList[7].currentTeamModeColor == PlayerController.TeamModeColor.Blue ? InGame.scoreBoardBlueColor : InGame.scoreBoardRedColor;
        // The four highest scorers share playerList[7]'s team colour, so the first four bars use
        // it. The human's fifth bar takes the other colour.
        Assert.All(bars.Take(4), b => Assert.Equal(topTeam, b.color));
        Assert.NotEqual(topTeam, bars[4].color);
        Human.currentScore = 99999;
        Step(1.3f);
        Assert.Equal("5. " + Game.playerList[4].name + " : 4000", rows[4].text);
        Assert.Equal(Game.playerList[4].currentTeamModeColor == PlayerController.TeamModeColor.Blue ? InGame.scoreBoardBlueColor : InGame.scoreBoardRedColor, bars[4].color);
    }

    [Fact]
    public void TagRoundEndsWhenOneColourIsLeft()
    {
        StartQuietRound(GameManager.GameMode.Tag);
        // Eight players over the tag colours give exactly two per colour.
        Assert.All(System.Enum.GetValues<PlayerController.TagModeColor>(), c => Assert.Equal(2, Game.playerList.Count(p => p.currentTagModeColor == c)));
        foreach (PlayerController player in Game.playerList) player.currentTagModeColor = PlayerController.TagModeColor.Purple;
        Step(1.3f);
        Assert.Equal("PURPLE Has Won The Game !", Get<UnityEngine.UI.Text>(InGame, "customNotificationText").text);
        // Row 3 of the score bars reports the one colour left and its player count.
        Assert.Equal("PURPLE - 8 Player", Get<UnityEngine.UI.Text[]>(InGame, "scoreBarTexts")[3].text);
        Step(3.5f);
        Assert.True(Shown("PlayerStatisticPanel"));
        Assert.Equal(GameManager.GameMode.Last, Game.lastGameMode);
    }

    [Fact]
    public void TagColoursAreSharedOutWhenThePlayersDoNotDivideEvenly()
    {
        // The third argument starts the round with seven players, so the colours cannot split
        // evenly and each gets one or two.
        StartRound(GameManager.GameMode.Tag, false, 7);
        Assert.All(Game.playerList, p => Assert.True(p.gameObject.activeSelf));
        Assert.All(System.Enum.GetValues<PlayerController.TagModeColor>(), c => Assert.InRange(Game.playerList.Count(p => p.currentTagModeColor == c), 1, 2));
    }

    [Fact]
    public void PauseAsksAndYesEndsTheRound()
    {
        StartQuietRound(GameManager.GameMode.FFA);
        Click("PauseButton");
        Assert.True(Shown("ExitPanel"));
        Click("ExitNoButton");
        // The exit panel closes only after a delay, so the test steps 1.1 s before checking it.
        Step(1.1f);
        Assert.False(Shown("ExitPanel"));
        Assert.True(Human.gameObject.activeSelf);
        Click("PauseButton");
        Click("ExitYesButton");
        Step(2f);
        Assert.False(Human.gameObject.activeSelf);
        Assert.True(Shown("PlayerStatisticPanel"));
    }

    [Fact]
    public void DeathShowsStatisticsPaysCoinsAndTheVideoPaysExtra()
    {
        StartQuietRound(GameManager.GameMode.FFA);
        Human.currentScore = 9000;
        Click("PauseButton");
        Click("ExitYesButton");
        Step(2f);
        // A score of 9000 earns 1000 coins, and the video offers +230.
        Assert.Equal(("Score : 9000", "Earned Coin : 1000", "+230"), (TextOf("StatisticScoreText"), TextOf("StatisticEarnedCoinText"), TextOf("VideoAdsCoinText")));
        Assert.Equal("Total Kills : 0", TextOf("StatisticKillsText"));
        Assert.StartsWith("Time Alive : 00:00:0", TextOf("StatisticTimeAliveText"));
        // The saved coin total is 1050, which is the earned 1000 on top of 50 already held.
        Assert.Equal(1050, ZPlayerPrefs.GetInt("Coin"));
        Assert.Equal(9000, PlayerPrefs.GetInt("FFAGameModeHighScore1"));
        Assert.Contains("[leaderboard] score 9000 reported to leaderboard_ffa", output.ToString());
        Click("VideoAdsButton");
        // Watching the video adds 230 to both the saved coins and the earned-coin text, then hides
        // the button.
        Assert.Equal((1280, "Earned Coin : 1230"), (ZPlayerPrefs.GetInt("Coin"), TextOf("StatisticEarnedCoinText")));
        Assert.False(Shown("VideoAdsButton"));
        Click("StatisticExitButton");
        Assert.Equal(GameManager.GameState.Menu, Game.currentGameState);
        Assert.True(Shown("PlayButton"));
        Assert.Equal("1280", TextOf("CoinText"));
    }

    [Theory]
    [InlineData(GameManager.GameMode.FFA, 9000, 1000, "FFAGameModeHighScore1")]
    [InlineData(GameManager.GameMode.Teams, 24000, 2000, "TeamsGameModeHighScore1")]
    [InlineData(GameManager.GameMode.Tag, 70000, 5000, null)]
    public void EndGamePaysByScoreTierAndKeepsTheModesHighScore(GameManager.GameMode mode, int score, int coins, string highScoreKey)
    {
        StartQuietRound(mode);
        // The round ends twice, first with the full score and then with half. The half score pays
        // score/2 divided (as integers) by 9 below 15000 and by 14 above. For example, 9000 gives
        // 50 + 1000 + 4500/9 = 1550, and 70000 gives 50 + 5000 + 35000/14 = 7550.
        Game.EndGame(score, 0, 20f);
        Game.EndGame(score / 2, 0, 20f);
        Assert.Equal(50 + coins + Mathf.RoundToInt(score / 2 / (score / 2 < 15000 ? 9 : 14)), ZPlayerPrefs.GetInt("Coin"));
        // The mode's high score keeps the larger, first score. Tag writes neither the FFA key nor
        // the Teams key.
        Assert.Equal(highScoreKey == null ? 0 : score, highScoreKey == null ? PlayerPrefs.GetInt("FFAGameModeHighScore1") + PlayerPrefs.GetInt("TeamsGameModeHighScore1") : PlayerPrefs.GetInt(highScoreKey));
        // Across both endings only one interstitial line appears in the log.
        Assert.Single(output.ToString().Split('\n'), line => line.Contains("[ads] interstitial"));
    }

    [Fact]
    public void LostConnectionEndsTheRound()
    {
        StartQuietRound(GameManager.GameMode.FFA);
        Application.internetReachability = NetworkReachability.NotReachable;
        // After 11.5 s offline the round is still running. By 14 s it has ended.
        Step(11.5f);
        Assert.True(Human.gameObject.activeSelf);
        Step(2.5f);
        Assert.False(Human.gameObject.activeSelf);
    }

    [Fact]
    public void AwayForMoreThanEightSecondsEndsTheRound()
    {
        StartQuietRound(GameManager.GameMode.FFA);
        Engine.Broadcast("OnApplicationFocus", false);
        // Being away for 7 s keeps the round. Being away for 8.5 s ends it, which shows 2 s after
        // focus returns.
        Step(7f);
        Engine.Broadcast("OnApplicationFocus", true);
        Assert.True(Human.gameObject.activeSelf);
        Engine.Broadcast("OnApplicationFocus", false);
        Step(8.5f);
        Engine.Broadcast("OnApplicationFocus", true);
        Step(2f);
        Assert.False(Human.gameObject.activeSelf);
    }
}
