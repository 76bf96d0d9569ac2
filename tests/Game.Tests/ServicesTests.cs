// Settings, reset, records, Facebook, ads and remote settings, driven through the host's commands.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from Menu, which resets the recorders of FB, Supersonic, AdMob and
    /// PlayGameServices, then opens a fresh menu through Setup.Menu. Runs are ended early through
    /// EndRun.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>A new start in the menu, with the services' stand-ins fresh as in a new process.</summary>
        static Host.Session Menu(string prefs = null)
        {
            // The resets run before the scene starts, so counts such as FB.StandInFeeds and
            // Supersonic.StandInInterstitialsShown hold only this test's calls.
            FB.StandInReset();
            Supersonic.StandInReset();
            AdMob.StandInReset();
            PlayGameServices.StandInReset();
            return Setup.Menu(prefs);
        }

        [Fact]
        public void MuteThenUnmuteRestoresTheVolumes()
        {
            Host.Session s = Menu();
            s.Execute("click SettingsButton");
            // Mute sets both the listener volume and the saved SFX volume to 0. A second click
            // sets both back to 1.
            s.Execute("click Mute");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVolume"));
            Assert.Contains("Sound Off", s.Show());
            s.Execute("click Mute");
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(1f, PlayerPrefs.GetFloat("SFXVolume"));
        }

        [Fact]
        public void TypedNameSurvivesARestartAndAnEmptyOneIsNotSaved()
        {
            // A unique temp path gives this test a profile file of its own, kept across the Menu
            // calls below, which act as restarts.
            string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            try
            {
                Host.Session s = Menu(prefs);
                s.Execute("click SettingsButton");
                s.Execute("type Ragnar");
                s.Execute("tap SaveNewPlayer");
                s = Menu(prefs);
                s.Execute("click SettingsButton");
                // The name typed before the restart is read back from the file.
                Assert.Contains("PlayerName: Ragnar", s.Show());
                // Typing with no text, then saving, tries to store an empty name.
                s.Execute("type");
                s.Execute("tap SaveNewPlayer");
                Menu(prefs);
                // After another restart the earlier name is still there, so the empty one was not
                // saved.
                Assert.Equal("Ragnar", UserData.playerName);
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void ResetAfterARunLeavesRecordsAndCoinsFresh()
        {
            Host.Session s = Menu();
            // A run ending with 60 coins leaves something for the reset to clear.
            EndRun(s, 60);
            Assert.NotEqual(0, PlayerPrefs.GetInt("coins"));
            s.Execute("click SummaryBack");
            s.Execute("click SettingsButton");
            // After the profile reset, the records page and the saved coins and global points all
            // read 0.
            s.Execute("tap ResetProfile");
            s.Execute("click Close");
            s.Execute("click RecordsButton");
            string show = s.Show();
            Assert.Contains("BestScore: 0", show);
            Assert.Contains("TotalDistance: 0m.", show);
            Assert.Contains("CollectedCoins: 0", show);
            Assert.Contains("  Coins: 0", show);
            Assert.Equal(0, PlayerPrefs.GetInt("coins"));
            Assert.Equal(0, PlayerPrefs.GetInt("globalPoints"));
        }

        [Fact]
        public void FacebookSharePaysTenOnceNotTwice()
        {
            Host.Session s = Menu();
            s.Execute("click LeaderBoardsButton");
            s.Execute("click FacebookConnect");
            Assert.Contains("FacebookInfo: You are logged to Facebook", s.Show());
            // The first share pays 10 diamonds, starting from 0.
            s.Execute("click FacebookShare");
            Assert.Equal(10, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
            s.Execute("click FacebookShare");
            Assert.Equal(10, PlayerPrefs.GetInt("upgradeLevel_diamonds"));
            // The second share still posts, giving two feeds in all, but pays nothing more.
            Assert.Equal(2, FB.StandInFeeds.Count);
        }

        [Fact]
        public void AScoreRequestAnsweredWithAnErrorChangesNothing()
        {
            Host.Session s = Menu();
            s.Execute("click LeaderBoardsButton");
            s.Execute("click FacebookConnect");
            FB.Logout(); // the session has ended, so the score request answers with an error
            FacebookController.Instance.GetScore();
            // The error leaves the saved global points at 0.
            Assert.Equal(0, PlayerPrefs.GetInt("globalPoints"));
        }

        [Fact]
        public void SummaryVideoDoublesTheRunsCoins()
        {
            Host.Session s = Menu();
            EndRun(s, 60);
            Assert.Equal(60, PlayerPrefs.GetInt("coins"));
            // The run reports exactly one score, 6000, for its 60 coins.
            Assert.Equal(new long[] { 6000 }, PlayGameServices.StandInScores.Values.Single());
            s.Execute("click SummaryEarn");
            // The summary video doubles the run's coins: 60 becomes 120.
            Assert.Equal(120, PlayerPrefs.GetInt("coins"));
            Assert.Contains("CoinsLabel: 120", s.Show());
        }

        [Fact]
        public void RemoteSettingsServedLocallyChangeTheAdIntervalAndNoAnswerKeepsIt()
        {
            string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            // The URL is kept so that the finally block can put it back for later tests.
            string url = Host.Scene01.RemoteSettingsUrl;
            int port = FreePort();
            try
            {
                using (HttpListener server = new HttpListener())
                {
                    server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    server.Start();
                    // Only the first request gets an answer. After the using block the listener is
                    // gone, so the second start gets none.
                    server.GetContextAsync().ContinueWith(t =>
                    {
                        byte[] body = Encoding.UTF8.GetBytes("{\"defaults\":[{\"key\":\"summary_interestitial_inverval\",\"value\":\"7\"}]}");
                        t.Result.Response.OutputStream.Write(body, 0, body.Length);
                        t.Result.Response.Close();
                    });
                    Host.Scene01.RemoteSettingsUrl = "http://127.0.0.1:" + port + "/";
                    Host.Session s = Menu(prefs);
                    // The answer comes in on another thread in real time, so each round sleeps 20
                    // ms as well as advancing 0.1 s of game time. At most 100 rounds are tried.
                    for (int i = 0; i < 100 && !ResourcesManager.ready; i++)
                    {
                        Thread.Sleep(20);
                        s.Execute("wait 0.1");
                    }
                    Assert.Equal(7, ResourcesData.summaryInterestitialInverval.value);
                    s.Quit();
                }
                // The restart uses the same profile file, but no server is listening now.
                Host.Session again = Menu(prefs);
                Thread.Sleep(300);
                again.Execute("wait 0.5");
                Assert.False(ResourcesManager.ready);
                // The settings never become ready, yet the 7 from the first answer still holds,
                // read from the saved profile.
                Assert.Equal(7, ResourcesData.summaryInterestitialInverval.value);
            }
            finally
            {
                Host.Scene01.RemoteSettingsUrl = url;
                File.Delete(prefs);
            }
        }

        [Fact]
        public void WithRemoveAdsNoInterstitialIsAskedFor()
        {
            Host.Session s = Menu();
            // With the interstitial start at 0 and an interval of 1, every summary asks for one.
            // The large video interval keeps video ads out of the count.
            ResourcesData.summaryInterestitialStart.value = 0;
            ResourcesData.summaryInterestitialInverval.value = 1;
            ResourcesData.summaryVideoAdsInterval.value = 100000;
            EndRun(s, 0);
            Assert.Equal(1, Supersonic.StandInInterstitialsShown);
            // This is a static, so the finally block sets it back for the other tests.
            GameSettings.REMOVE_ADS = true;
            try
            {
                s.Execute("click SummaryBack");
                EndRun(s, 0);
                // The second summary adds no interstitial and makes no AdMob request.
                Assert.Equal(1, Supersonic.StandInInterstitialsShown);
                Assert.Equal(0, AdMob.StandInRequests);
            }
            finally
            {
                GameSettings.REMOVE_ADS = false;
            }
        }

        [Fact]
        public void TheBrowserSharesOpenTheirAddresses()
        {
            Host.Session s = Menu();
            // The log is captured so the OpenURL lines can be read back.
            EngineHost.Log = new StringWriter();
            s.Execute("click MoreButton");
            foreach (string share in new[] { "FacebookShareWeb", "TwitterShare", "TweeterShare" }) Assert.Equal("", s.Execute("tap " + share));
            // The addresses are unescaped, with plus signs turned into spaces, so the checks below
            // can use plain text.
            string opened = Uri.UnescapeDataString(EngineHost.Log.ToString().Replace('+', ' '));
            Assert.Contains("OpenURL: https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http://game-page.example/&name=testing&redirect_uri=http://www.facebook.com", opened);
            Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=Hey I`ve just play", opened);
            Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=Hey, I`ve just finished", opened);
            Assert.Contains("&url=https://fanclub.example/page", opened);
        }

        /// <summary>A first run that ends, with coins collected, by Escape during the tutorial: back to the menu's summary.</summary>
        static void EndRun(Host.Session s, int coins)
        {
            s.Execute("click Play");
            s.Execute("wait 1");
            // The coin count is set directly, so the summary shows exactly this many coins.
            NGuiHud.Coins = coins;
            s.Execute("key Escape");
            s.Execute("wait 3");
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port. Stopping the probe frees that port
            // for the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
