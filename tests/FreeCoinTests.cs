/*
 * Free coin panel tests run against a local web server that is started once on a free port and set
 * as HttpClient's default proxy. Each test waits by stepping the engine until the menu reports
 * that the panel list is built. The tests cover the listing and a rewarded video that pays coins,
 * icon files saved under the data folder, and the notice shown when offline.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class FreeCoinTests : GameTest
{
    /// <summary>
    /// Port 0 lets the system pick a free port, and Start returns the one it bound. Because the
    /// field is static, one server serves every test in the class.
    /// </summary>
    private static readonly int port = MyGamesServer.Start(0);

    public FreeCoinTests()
    {
        // Requests for any host, such as the icon URLs, then go through the local server, which
        // answers them from its www folder or with 404.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    private static void WaitForTheList()
    {
        // Steps in 0.02 s frames until the list is built, giving up after 20 seconds of real time.
        // It never fails by itself; the assertions that follow do.
        for (Stopwatch clock = Stopwatch.StartNew(); !Menu.isFreeCoinPanelInit && clock.Elapsed.TotalSeconds < 20;) Engine.Step(0.02f);
    }

    [Fact]
    public void FreeCoinPanelListsTheOtherGamesAndTheVideoPays()
    {
        ToMenu();
        WaitForTheList();
        Click("FreeCoinButton");
        // The first page holds three items, with the video item first, and the second page holds
        // the third game, so Snake Arena stays hidden until the right arrow is clicked.
        Assert.Equal(new[] { "VideoAds", "Tank Rumble", "Sky Hopper" }, Menu.spawnedFreeCoinItem[0].freeCoinItem.Select(i => i.name));
        Assert.Equal("Snake Arena", Menu.spawnedFreeCoinItem[1].freeCoinItem.Single().name);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "tank_rumble.dat")));
        Assert.Equal(64, Menu.spawnedFreeCoinItem[0].freeCoinItem[1].itemImage.sprite.texture.width);
        Assert.False(Shown("Snake Arena"));
        Click("FreeCoinRightArrow");
        Click("Snake Arena");
        Assert.Contains("[open URL] https://play.google.com/store/apps/details?id=com.evnerel.snakearena", output.ToString());
        Click("FreeCoinLeftArrow");
        Assert.Equal(("50", Color.green), (TextOf("ItemText"), Menu.videoAdsFreeCoinItem.itemText.color));
        Click("VideoAds");
        Assert.Equal(100, ZPlayerPrefs.GetInt("Coin"));
        Assert.Equal(("100", "Earn 50"), (TextOf("CoinText"), TextOf("EarnCoinText")));
    }

    [Fact]
    public void FreeCoinIconsStayInTheDataFolderAndAFailedIconHidesItsGame()
    {
        // The test launches offline and goes back online before building the panel itself from the
        // hand-made list below.
        Application.internetReachability = NetworkReachability.NotReachable;
        ToMenu();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The first entry's FileName tries to climb out of the data folder, and the second entry's
        // icon is expected to fail, so only "Up" should be listed.
        Menu.spawnedMyGamesData = JsonHelper.FromJson<MyGamesData>("[{\"Name\":\"Up\",\"IndexNo\":1,\"Visible\":1,\"FileName\":\"../escaped\",\"IconUrl\":\"http://evnerel.net/icons/tank_rumble.png\"}," +
            "{\"Name\":\"Gone\",\"IndexNo\":2,\"Visible\":1,\"FileName\":\"gone\",\"IconUrl\":\"http://evnerel.net/icons/gone.png\"}]").ToList();
        Game.StartCoroutine((IEnumerator)Call(Game, "InitFreeCoinPanel"));
        WaitForTheList();
        // The icon is expected inside the data folder itself as escaped.dat, and not one level
        // above it.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "escaped.dat")));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "..", "escaped.dat")));
        Assert.Equal(new[] { "VideoAds", "Up" }, Menu.spawnedFreeCoinItem[0].freeCoinItem.Select(i => i.name));
        Assert.True(Menu.freeCoinButtons[0].interactable);
    }

    [Fact]
    public void FreeCoinPanelWithoutNetworkOrListShowsTheNotice()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        ToMenu();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click("FreeCoinButton");
        Assert.True(Shown("InternetConnectionNotification"));
        Assert.False(Shown("FreeCoinPanel"));
        WaitForTheList();
        // Going offline again before reopening keeps the panel closed on the second click, even
        // though the list has been built meanwhile.
        Application.internetReachability = NetworkReachability.NotReachable;
        Click("ConnectionExitButton");
        Click("FreeCoinButton");
        Assert.False(Shown("FreeCoinPanel"));
    }
}
