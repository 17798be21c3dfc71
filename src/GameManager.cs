/*
 * Sets up and runs rounds of a knife arena game against AI players, along with saved preferences,
 * coins, leaderboards and a free-coin panel. At startup, Awake sets up the services and encrypted
 * preferences, and Start spawns every player once, inactive. StartGame then activates the human,
 * reassigns the AI players only when the mode changes or the same-mode count runs out, and polls
 * connectivity every five seconds. EndGame records high scores, converts the score into coins and
 * stops that polling. GetMyGamesJSON downloads a game list and hands it to InitFreeCoinPanel,
 * which builds paged items inside MenuUIManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Set in the constructor only while still null, so the first GameManager created keeps the
	/// slot and later ones leave it alone.
	/// </summary>
	public static GameManager instance;
	/// <summary>
	/// Realtime at which the app last lost focus, or at which StartGame ran; OnApplicationFocus
	/// compares against it to measure time spent away.
	/// </summary>
	private float lastPauseTime;

	public GameManager()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	[SerializeField]
	private string zPlayerPrefsPassword;

	[SerializeField]
	private string zPlayerPrefsSalt;

	[SerializeField]
	private string ffaModeLeaderboardID;

	[SerializeField]
	private string teamModeLeaderboardID;

	[SerializeField]
	private string oneSignalAppID;

	[SerializeField]
	private Transform playersParent;

	/// <summary>
	/// Counts consecutive StartGame calls in the same non-Tag mode; once it reaches
	/// joinSameServerMaxCount, the next start reshuffles the AI players even when the mode is
	/// unchanged.
	/// </summary>
	[SerializeField]
	private int joinSameServerCount;

	[SerializeField]
	private int joinSameServerMaxCount;

	public LayerMask playerLayerMask;

	public LayerMask xpFoodLayerMask;

	public LayerMask knifeLayerMask;

	public FollowCamera camera;

	public Camera mainCamera;

	public GameMode currentGameMode;

	/// <summary>
	/// Starts as Last, which matches no playable mode, so the very first StartGame always runs
	/// ChangeGameMode.
	/// </summary>
	public GameMode lastGameMode = GameMode.Last;

	public GameState currentGameState;

	/// <summary>
	/// Number of PlayerController instances SpawnPlayer creates; index 0 is the human and the rest
	/// are AI.
	/// </summary>
	public int playerCount;

	public Color[] inGameObjectColors;

	public Color teamModeRedColor;

	public Color teamModeBlueColor;

	public Color tagModeRedColor;

	public Color tagModeBlueColor;

	public Color tagModeGreenColor;

	public Color tagModePurpleColor;

	public int[] areaRangeX;

	public int[] areaRangeY;

	public PlayerController playerPrefab;

	public PlayerController playerInGame;

	public List<PlayerController> playerList = new List<PlayerController>();

	public bool internetConnection;

	public string androidURL;

	public string appleID;

	public string facebookUrl;

	public string twitterUrl;

	public string instagramUrl;

	public string youtubeURL;

	public string googlePlayStoreUrl;

	public string AppStoreUrl;

	public string iogamesURL;

	/// <summary>
	/// Used as the divisor for the per-color cap in Tag mode; colors are picked from every
	/// TagModeColor enum value.
	/// </summary>
	public int tagModeColorCount;

	public Transform knivesParent;

	public enum GameState
	{
		Menu = 0,
		Game = 1
	}

	public enum GameMode
	{
		FFA = 0,
		Teams = 1,
		Tag = 2,
		Last = 3
	}

	/// <summary>
	/// Keeps the screen awake and asks for up to 999 frames per second. It then starts the
	/// OneSignal and Google Play Games services and tries sign-in, ignoring the result.
	/// ZPlayerPrefs is initialized here, before Start, so the encrypted Coin value can be read from
	/// then on.
	/// </summary>
	private void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 999;
		OneSignal.StartInit(oneSignalAppID).HandleNotificationOpened(HandleNotificationOpened).EndInit();
		GooglePlayGames.PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(delegate (bool success)
		{
		});
		ZPlayerPrefs.Initialize(zPlayerPrefsPassword, zPlayerPrefsSalt);
	}

	/// <summary>
	/// Opened-notification callback passed to OneSignal; it takes no action.
	/// </summary>
	private static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{
	}

	/// <summary>
	/// GameManager initializes first, so the player list exists before the ads, menu and update
	/// managers set themselves up.
	/// </summary>
	private void Start()
	{
		Initialize();
		AdsManager.instance.Initialize();
		MenuUIManager.instance.Initialize();
		UpdateManager.instance.Initialize();
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so defaults are written only on a first run
	/// or after the key is cleared.
	/// </summary>
	private void Initialize()
	{
		if (PlayerPrefs.GetInt("FirstInit1") == 0)
		{
			SetDefaultPrefs();
		}
		SpawnPlayer();
		internetConnection = CheckInternetConnection();
	}

	/// <summary>
	/// Unlocks the first skin, knife and font, and selects them only where no selection is saved.
	/// The FirstInit1 flag is set last so that Initialize will not call this again.
	/// </summary>
	private void SetDefaultPrefs()
	{
		PlayerPrefs.SetInt("Skin0", 1);
		PlayerPrefs.SetInt("Knife0", 1);
		PlayerPrefs.SetInt("Font0", 1);
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("UsedSkin")))
		{
			PlayerPrefs.SetString("UsedSkin", "Skin0");
		}
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("UsedKnife")))
		{
			PlayerPrefs.SetString("UsedKnife", "Knife0");
		}
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("UsedFont")))
		{
			PlayerPrefs.SetString("UsedFont", "Font0");
		}
		PlayerPrefs.SetInt("FirstInit1", 1);
	}

	/// <summary>
	/// Each player is parented under playersParent and left inactive until a round starts. With
	/// playerCount 4 this makes one "Player" at index 0, followed by three "AI" objects that each
	/// get an AiController linked back to them.
	/// </summary>
	private void SpawnPlayer()
	{
		for (int i = 0; i < playerCount; i++)
		{
			PlayerController playerController = Instantiate(playerPrefab, Vector2.zero, Quaternion.identity, playersParent);
			if (i == 0)
			{
				playerController.playerType = PlayerController.PlayerType.Player;
				playerController.gameObject.name = "Player";
				playerInGame = playerController;
				camera.target = playerInGame.transform;
			}
			else
			{
				playerController.playerType = PlayerController.PlayerType.AI;
				playerController.gameObject.name = "AI";
				playerController.aiController = playerController.gameObject.AddComponent<AiController>();
				playerController.aiController.playerController = playerController;
			}
			playerController.playerIndex = i;
			playerList.Add(playerController);
			playerController.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Called every 5 seconds by InvokeRepeating during a round. An offline result does not end the
	/// round directly; it schedules a recheck 7 seconds later, and only a second failure kills the
	/// player.
	/// </summary>
	private void CheckInternetConnectionInGame()
	{
		if (!CheckInternetConnection())
		{
			Invoke("FailedConnectionEndGame", 7f);
		}
	}

	/// <summary>
	/// Random.value &gt; 0.1 holds about 90% of the time, giving a random name from NickNameList;
	/// otherwise the name is a single space. The name set is the GameObject's name.
	/// </summary>
	private void ChangeAiNickname(PlayerController aiPlayer)
	{
		if (Random.value > 0.1f)
		{
			aiPlayer.name = NickNameList.nameList[Random.Range(0, NickNameList.nameList.Length)];
		}
		else
		{
			aiPlayer.name = " ";
		}
	}

	/// <summary>
	/// Rebuilds the scoreboard and clears every player's XP food, then reassigns teams or colors
	/// for the new mode. In each mode every AI player gets a new name and a random skin, knife and
	/// font: with 35% chance the index is forced to 0, otherwise it is drawn from the whole range,
	/// which includes 0. Each AI is then reinitialized with a random score below 5000.
	/// </summary>
	private void ChangeGameMode()
	{
		InGameUIManager.instance.InitScoreBoard();
		ResetXpFood();
		switch (currentGameMode)
		{
			case GameMode.FFA:
				{
					for (int i = 0; i < playerList.Count; i++)
					{
						if (playerList[i].playerType == PlayerController.PlayerType.AI)
						{
							playerList[i].gameObject.SetActive(false);
							ChangeAiNickname(playerList[i]);
							playerList[i].gameObject.SetActive(true);
							int skinIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.skinItemDatas.Length) : 0);
							int knifeIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.knifeItemDatas.Length) : 0);
							int fontIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.fontItemDatas.Length) : 0);
							playerList[i].eyeRenderer.sprite = MenuUIManager.instance.skinItemDatas[skinIndex].skinSprite;
							for (int j = 0; j < playerList[i].knives.Length; j++)
							{
								playerList[i].knives[j].thisRenderer.sprite = MenuUIManager.instance.knifeItemDatas[knifeIndex].knifeSprite;
							}
							playerList[i].nickNameTextMesh.font = MenuUIManager.instance.fontItemDatas[fontIndex].fontValue;
							playerList[i].nickNameTextMesh.GetComponent<MeshRenderer>().material = MenuUIManager.instance.fontItemDatas[fontIndex].fontValue.material;
							playerList[i].isChangeMode = true;
							playerList[i].Initialize();
							SetRandomAiInfo(playerList[i], 5000);
						}
					}
					break;
				}
			case GameMode.Teams:
				{
					// Players with an index below teamSize form the first team, so the human at
					// index 0 is on it; with 9 players, 9 / 2 = 4 go to the first team and 5 to
					// the second.
					int teamSize = Mathf.RoundToInt(playerList.Count / 2);
					PlayerController.TeamModeColor firstTeamColor;
					PlayerController.TeamModeColor secondTeamColor;
					// Picks at random which color, red or blue, the first team gets.
					if (Random.value > 0.5f)
					{
						firstTeamColor = PlayerController.TeamModeColor.Blue;
						secondTeamColor = PlayerController.TeamModeColor.Red;
					}
					else
					{
						firstTeamColor = PlayerController.TeamModeColor.Red;
						secondTeamColor = PlayerController.TeamModeColor.Blue;
					}
					for (int i = 0; i < playerList.Count; i++)
					{
						if (i < teamSize)
						{
							playerList[i].currentTeamModeColor = firstTeamColor;
						}
						else
						{
							playerList[i].currentTeamModeColor = secondTeamColor;
						}
						if (playerList[i].playerType == PlayerController.PlayerType.AI)
						{
							playerList[i].gameObject.SetActive(false);
							ChangeAiNickname(playerList[i]);
							playerList[i].gameObject.SetActive(true);
							int skinIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.skinItemDatas.Length) : 0);
							int knifeIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.knifeItemDatas.Length) : 0);
							int fontIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.fontItemDatas.Length) : 0);
							playerList[i].eyeRenderer.sprite = MenuUIManager.instance.skinItemDatas[skinIndex].skinSprite;
							for (int j = 0; j < playerList[i].knives.Length; j++)
							{
								playerList[i].knives[j].thisRenderer.sprite = MenuUIManager.instance.knifeItemDatas[knifeIndex].knifeSprite;
							}
							playerList[i].nickNameTextMesh.font = MenuUIManager.instance.fontItemDatas[fontIndex].fontValue;
							playerList[i].nickNameTextMesh.GetComponent<MeshRenderer>().material = MenuUIManager.instance.fontItemDatas[fontIndex].fontValue.material;
							playerList[i].isChangeMode = true;
							playerList[i].Initialize();
							SetRandomAiInfo(playerList[i], 5000);
						}
					}
					break;
				}
			case GameMode.Tag:
				{
					// Caps how many players share a color. For example, 10 players with
					// tagModeColorCount 4 gives ceil(2.5) = 3, so a color is removed from the draw
					// once three players hold it.
					int maxPerColor = Mathf.CeilToInt((float)playerList.Count / tagModeColorCount);
					Dictionary<PlayerController.TagModeColor, int> colorCounts = System.Enum.GetValues(typeof(PlayerController.TagModeColor)).Cast<PlayerController.TagModeColor>().ToDictionary(t => t, z => 0);
					for (int i = 0; i < playerList.Count; i++)
					{
						PlayerController.TagModeColor tagModeColor = colorCounts.Keys.ElementAt(Random.Range(0, colorCounts.Count));
						playerList[i].temporaryTagModeColor = tagModeColor;
						colorCounts[tagModeColor]++;
						if (colorCounts[tagModeColor] >= maxPerColor)
						{
							colorCounts.Remove(tagModeColor);
						}
						if (playerList[i].playerType == PlayerController.PlayerType.AI)
						{
							playerList[i].gameObject.SetActive(false);
							ChangeAiNickname(playerList[i]);
							playerList[i].gameObject.SetActive(true);
							int skinIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.skinItemDatas.Length) : 0);
							int knifeIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.knifeItemDatas.Length) : 0);
							int fontIndex = ((Random.value > 0.35f) ? Random.Range(0, MenuUIManager.instance.fontItemDatas.Length) : 0);
							playerList[i].eyeRenderer.sprite = MenuUIManager.instance.skinItemDatas[skinIndex].skinSprite;
							for (int j = 0; j < playerList[i].knives.Length; j++)
							{
								playerList[i].knives[j].thisRenderer.sprite = MenuUIManager.instance.knifeItemDatas[knifeIndex].knifeSprite;
							}
							playerList[i].nickNameTextMesh.font = MenuUIManager.instance.fontItemDatas[fontIndex].fontValue;
							playerList[i].nickNameTextMesh.GetComponent<MeshRenderer>().material = MenuUIManager.instance.fontItemDatas[fontIndex].fontValue.material;
							playerList[i].isChangeMode = true;
							playerList[i].Initialize();
							SetRandomAiInfo(playerList[i], 5000);
						}
					}
					break;
				}
		}
	}

	/// <summary>
	/// Clears the panel's old children, skipping the content root that GetComponentsInChildren also
	/// returns. The video-ad item always comes first with index -1, followed by games sorted by
	/// IndexNo.
	/// </summary>
	private IEnumerator InitFreeCoinPanel()
	{
		if (MenuUIManager.instance.freeCoinPanelContent.childCount > 0)
		{
			Transform[] componentsInChildren = MenuUIManager.instance.freeCoinPanelContent.GetComponentsInChildren<Transform>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i] != MenuUIManager.instance.freeCoinPanelContent)
				{
					Destroy(componentsInChildren[i].gameObject);
				}
			}
		}
		List<FreeCoinItem> mFreeCoinItemList = new List<FreeCoinItem>();
		FreeCoinItem mFreeCoinVideoAdsItem = Instantiate(MenuUIManager.instance.freeCoinItemTemplate, Vector2.zero, Quaternion.identity, MenuUIManager.instance.freeCoinPanelContent);
		mFreeCoinVideoAdsItem.indexNo = -1;
		mFreeCoinVideoAdsItem.itemType = FreeCoinItem.FreeCoinItemType.VideoAds;
		mFreeCoinVideoAdsItem.gameObject.name = "VideoAds";
		mFreeCoinVideoAdsItem.itemSprite = MenuUIManager.instance.videoAdsSprite;
		MenuUIManager.instance.videoAdsFreeCoinItem = mFreeCoinVideoAdsItem;
		mFreeCoinItemList.Add(mFreeCoinVideoAdsItem);
		MenuUIManager.instance.spawnedMyGamesData = MenuUIManager.instance.spawnedMyGamesData.OrderBy(myGames => myGames.IndexNo).ToList();
		for (int i = 0; i < MenuUIManager.instance.spawnedMyGamesData.Count; i++)
		{
			FreeCoinItem mFreeCoinItem = Instantiate(MenuUIManager.instance.freeCoinItemTemplate, Vector2.zero, Quaternion.identity, MenuUIManager.instance.freeCoinPanelContent);
			mFreeCoinItem.indexNo = i;
			// A game is listed only if it is marked visible, its Android URL differs from this
			// app's, and its icon loads. Otherwise its item is created but hidden and left out of
			// the paging list.
			if (MenuUIManager.instance.spawnedMyGamesData[i].Visible == 1 && MenuUIManager.instance.spawnedMyGamesData[i].AndroidMarketUrl != androidURL)
			{
				mFreeCoinItem.itemType = FreeCoinItem.FreeCoinItemType.MyGame;
				mFreeCoinItem.gameObject.name = MenuUIManager.instance.spawnedMyGamesData[i].Name;
				// Icons are cached as PNG bytes under persistentDataPath, named from the file name
				// plus ".dat"; the download happens only when no cached file exists.
				string mSpritePath = Application.persistentDataPath + "/" + Path.GetFileName(MenuUIManager.instance.spawnedMyGamesData[i].FileName) + ".dat";
				if (!File.Exists(mSpritePath))
				{
					WWW w = new WWW(MenuUIManager.instance.spawnedMyGamesData[i].IconUrl);
					yield return w;
					if (string.IsNullOrEmpty(w.error))
					{
						File.WriteAllBytes(mSpritePath, w.texture.EncodeToPNG());
					}
				}
				// If the download failed, no file exists, so the sprite is null and the item is
				// hidden.
				Sprite mFreeCoinItemSprite = File.Exists(mSpritePath) ? MenuUIManager.instance.LoadNewSprite(File.ReadAllBytes(mSpritePath), 100f) : null;
				if (mFreeCoinItemSprite != null)
				{
					mFreeCoinItem.itemSprite = mFreeCoinItemSprite;
					mFreeCoinItemList.Add(mFreeCoinItem);
				}
				else
				{
					mFreeCoinItem.gameObject.SetActive(false);
				}
			}
			else
			{
				mFreeCoinItem.gameObject.SetActive(false);
			}
		}
		// Splits the listed items into pages of freeCoinPanelItemCountOnView. For example, 7 items
		// with 3 per view give pages of 3, 3 and 1, and the last page's array is sized to the
		// remainder.
		for (int i = 0; i < mFreeCoinItemList.Count; i += MenuUIManager.instance.freeCoinPanelItemCountOnView)
		{
			FreeCoinPanelContentData freeCoinPanelContentData = new FreeCoinPanelContentData();
			if (mFreeCoinItemList.Count - i >= MenuUIManager.instance.freeCoinPanelItemCountOnView)
			{
				freeCoinPanelContentData.freeCoinItem = new FreeCoinItem[MenuUIManager.instance.freeCoinPanelItemCountOnView];
			}
			else
			{
				freeCoinPanelContentData.freeCoinItem = new FreeCoinItem[mFreeCoinItemList.Count - i];
			}
			for (int j = 0; j < freeCoinPanelContentData.freeCoinItem.Length; j++)
			{
				freeCoinPanelContentData.freeCoinItem[j] = mFreeCoinItemList[j + i];
			}
			MenuUIManager.instance.spawnedFreeCoinItem.Add(freeCoinPanelContentData);
		}
		MenuUIManager.instance.isFreeCoinPanelInit = true;
		MenuUIManager.instance.CheckFreeCoinPanel();
		for (int i = 0; i < MenuUIManager.instance.freeCoinButtons.Length; i++)
		{
			MenuUIManager.instance.freeCoinButtons[i].interactable = enabled;
		}
	}

	/// <summary>
	/// Runs 7 seconds after a failed poll and ends the round only if the device is still offline.
	/// </summary>
	private void FailedConnectionEndGame()
	{
		if (!CheckInternetConnection())
		{
			ConnectionLost();
		}
	}

	private void ResetXpFood()
	{
		for (int i = 0; i < playerList.Count; i++)
		{
			for (int j = 0; j < playerList[i].myXpFoods.Count; j++)
			{
				playerList[i].myXpFoods[j].xpValue = 0;
				playerList[i].myXpFoods[j].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Acts only during a round with the human active; TakingDamage(null) is used to kill the human
	/// player.
	/// </summary>
	private void ConnectionLost()
	{
        if (playerInGame != null && playerInGame.gameObject.activeInHierarchy && currentGameState == GameState.Game)
        {
			playerInGame.TakingDamage(null);
		}
	}

	/// <summary>
	/// Losing focus records the time. On return, an absence of more than 8 seconds is treated as a
	/// lost connection and kills the player if a round is running.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			if (Time.realtimeSinceStartup - lastPauseTime > 8f)
			{
				ConnectionLost();
			}
		}
		else
		{
			lastPauseTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// The menu is hidden and the in-game UI and farm are initialized before players are set up.
	/// </summary>
	public void StartGame()
	{
		currentGameState = GameState.Game;
		MenuUIManager.instance.gameObject.SetActive(false);
		InGameUIManager.instance.gameObject.SetActive(true);
		InGameUIManager.instance.Initialize();
		FarmManager.instance.Initialize();
		// Forcing lastGameMode to Last makes the next comparison unequal, so the AI players are
		// reshuffled and the counter resets. Tag mode never increments the counter, so repeating
		// Tag keeps the earlier color assignment.
		if (joinSameServerCount >= joinSameServerMaxCount)
		{
			lastGameMode = GameMode.Last;
		}
		if (lastGameMode != currentGameMode)
		{
			ChangeGameMode();
			joinSameServerCount = 0;
		}
		else if (currentGameMode != GameMode.Tag)
		{
			joinSameServerCount++;
		}
		lastGameMode = currentGameMode;
		playerInGame.gameObject.SetActive(true);
		// Each lookup finds the item whose name matches the saved selection; SingleOrDefault
		// requires that at most one item matches.
		Sprite skinSprite = (from mSkin in MenuUIManager.instance.skinItemDatas
							 where mSkin.skinName == PlayerPrefs.GetString("UsedSkin")
							 select mSkin).SingleOrDefault().skinSprite;
		Sprite knifeSprite = (from mKnife in MenuUIManager.instance.knifeItemDatas
							  where mKnife.knifeName == PlayerPrefs.GetString("UsedKnife")
							  select mKnife).SingleOrDefault().knifeSprite;
		Font fontValue = (from mFont in MenuUIManager.instance.fontItemDatas
						  where mFont.fontName == PlayerPrefs.GetString("UsedFont")
						  select mFont).SingleOrDefault().fontValue;
		playerInGame.eyeRenderer.sprite = skinSprite;
		for (int i = 0; i < playerInGame.knives.Length; i++)
		{
			playerInGame.knives[i].thisRenderer.sprite = knifeSprite;
		}
		playerInGame.nickNameTextMesh.font = fontValue;
		playerInGame.nickNameTextMesh.GetComponent<MeshRenderer>().material = fontValue.material;
		playerInGame.Initialize();
		// Resets the focus timer so that time spent in the menu does not count as time away during
		// this round.
		lastPauseTime = Time.realtimeSinceStartup;
		InvokeRepeating("CheckInternetConnectionInGame", 5f, 5f);
	}

	/// <summary>
	/// Each mode keeps its own local high score, and a new best is sent to that mode's leaderboard
	/// with the result ignored; Tag mode has no high score. The coins earned are added to the
	/// encrypted Coin balance.
	/// </summary>
	public void EndGame(int lastScore, int totalKills, float timeAlive)
	{
		switch (currentGameMode)
		{
			case GameMode.FFA:
				if (lastScore > PlayerPrefs.GetInt("FFAGameModeHighScore1"))
				{
					PlayerPrefs.SetInt("FFAGameModeHighScore1", lastScore);
					Social.ReportScore(lastScore, ffaModeLeaderboardID, delegate (bool success)
					{
					});
				}
				break;
			case GameMode.Teams:
				if (lastScore > PlayerPrefs.GetInt("TeamsGameModeHighScore1"))
				{
					PlayerPrefs.SetInt("TeamsGameModeHighScore1", lastScore);
					Social.ReportScore(lastScore, teamModeLeaderboardID, delegate (bool success)
					{
					});
				}
				break;
		}
		// The divisor is 9 for scores from 1 to 14999, 12 for scores from 15001 to 34999, and 14
		// otherwise, including exactly 15000. For example, 10000 / 9 gives 1111 coins, 20000 / 12
		// gives 1666, and 40000 / 14 gives 2857. The division is integer division, so RoundToInt
		// receives a value that is already truncated.
		int coinDivisor = ((lastScore <= 0 || lastScore >= 15000) ? ((lastScore <= 15000 || lastScore >= 35000) ? 14 : 12) : 9);
		int earnedCoins = Mathf.RoundToInt(lastScore / coinDivisor);
		ZPlayerPrefs.SetInt("Coin", ZPlayerPrefs.GetInt("Coin") + earnedCoins);
		MenuUIManager.instance.UpdateCoinText();
		InGameUIManager.instance.ShowPlayerStatisticPanel(lastScore, totalKills, timeAlive, earnedCoins);
		CancelInvoke("CheckInternetConnectionInGame");
		// An ad check runs for survival times strictly between 15 and 700 seconds, with a
		// different flag above 700; shorter runs and exactly 700 skip it.
		if (timeAlive > 15f && timeAlive < 700f)
		{
			AdsManager.instance.CheckAdProperties(false);
		}
		else if (timeAlive > 700f)
		{
			AdsManager.instance.CheckAdProperties(true);
		}
		// Flags the rate-us panel only if the player has never rated and the app has been running
		// for more than 75 seconds.
		if (PlayerPrefs.GetInt("PopupRated") == 0 && Time.realtimeSinceStartup > 75f)
		{
			MenuUIManager.instance.isShowRateUsPanel = true;
		}
	}

	/// <summary>
	/// Reports any reachability other than NotReachable as connected; this reflects the network
	/// type, not whether a server can be reached.
	/// </summary>
	public bool CheckInternetConnection()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The score is drawn from 0 up to maxValue - 1, because Random.Range excludes the upper bound
	/// for integers; CheckInfo then applies the new score.
	/// </summary>
	public void SetRandomAiInfo(PlayerController aiPlayer, int maxValue)
	{
		aiPlayer.currentScore = Random.Range(0, maxValue);
		aiPlayer.CheckInfo();
	}

	/// <summary>
	/// The free-coin buttons stay disabled while the list loads. The random query value makes each
	/// request URL different. On success the list is stored and the panel coroutine is started; on
	/// failure the buttons are enabled again.
	/// </summary>
	public IEnumerator GetMyGamesJSON()
	{
		for (int i = 0; i < MenuUIManager.instance.freeCoinButtons.Length; i++)
		{
			MenuUIManager.instance.freeCoinButtons[i].interactable = false;
		}
		WWW w = new WWW("http://evnerel.net/MyGames.json?t" + Random.Range(0f, 1e10f));
		yield return w;
		if (string.IsNullOrEmpty(w.error))
		{
			MenuUIManager.instance.spawnedMyGamesData = JsonHelper.FromJson<MyGamesData>(w.text).ToList();
			StartCoroutine(InitFreeCoinPanel());
			yield break;
		}
		for (int i = 0; i < MenuUIManager.instance.freeCoinButtons.Length; i++)
		{
			MenuUIManager.instance.freeCoinButtons[i].interactable = true;
		}
	}

	/// <summary>
	/// Returns 32% of the highest current score, rounded; a top score of 10000 gives 3200. It needs
	/// at least one player in the list.
	/// </summary>
	public int GetFirstPlayerScore()
	{
		List<PlayerController> orderedPlayerList = playerList.OrderByDescending(player => player.currentScore).ToList();
		return Mathf.RoundToInt(orderedPlayerList[0].currentScore * 0.32f);
	}
}
