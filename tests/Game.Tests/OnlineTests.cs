/*
 * Runs the game against an in-process GameServer. The constructor starts the server, points
 * Scenes.ServerUrl at it, fixes its clock and tournament window, and marks the network reachable.
 * Ask and Player prepare server state with the same STATUS forms a phone would send, and
 * ServerData reads it back. Relaunch then starts the game, which is driven by typed commands. The
 * server prints into the same Printed log as the game, so SMS codes, opened links and share text
 * can be read from there. Each test gets its own server, stopped before the base class removes the
 * data folder.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// LoggedIn holds the prefs of a signed-in phone, with PAY as a placeholder that each test
    /// replaces with 1 or 0.
    /// </summary>
    const string Me = "09123333333", LoggedIn = "{\"Training\":1,\"P\":\"09123333333\",\"N\":\"1\",\"Pay\":PAY,\"LoginCount\":1}";
    readonly GameServer Server = GameServer.Start();

    public OnlineTests()
    {
        // The add happens under a lock on the list because the server may print from a thread
        // other than the test's.
        Server.Print = line => { lock (Printed) Printed.Add(line); };
        // The fixed server clock lies three days before TournamentStart and ten before
        // TournamentEnd, matching the counts the tournament test expects.
        Server.Now = () => new DateTime(2026, 12, 10, 14, 30, 0);
        Server.TournamentStart = new DateTime(2026, 12, 13);
        Server.TournamentEnd = new DateTime(2026, 12, 20);
        Scenes.ServerUrl = Server.Url;
        PlayerLoop.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public override void Dispose()
    {
        // The server is stopped before the base Dispose deletes the data folder.
        Server.Stop();
        base.Dispose();
    }

    string Ask(string status, params string[] fields)
    {
        // Builds a form with STATUS and then name/value pairs taken two at a time from fields, so
        // fields needs an even length; the server's answer string is returned unchanged.
        var form = new NameValueCollection { { "STATUS", status } };
        for (int i = 0; i < fields.Length; i += 2) form.Add(fields[i], fields[i + 1]);
        return Server.Answer(form);
    }

    /// <summary>A player on the server, as another phone would have made it.</summary>
    void Player(string phone, string name, int score, bool paid, int logins = 1)
    {
        // Registers the player, stores a score and 30 coins, sets the login count, and marks
        // payment for paid players. The last name is the name's first letter, which the
        // leaderboard rows show after the name.
        Ask("r", "phone", phone, "name", name, "lastname", name.Substring(0, 1));
        Ask("send_data", "phone", phone, "score", score.ToString(), "coin", "30");
        Ask("send_login_count", "phone", phone, "login_count", logins.ToString());
        if (paid) Ask("send_pay", "phone", phone);
    }

    /// <summary>
    /// Splits the get_data answer on '^'. The tests read index 1 as score, 2 as coins, 3 as
    /// invites, 4 as paid and 5 as login count.
    /// </summary>
    string[] ServerData(string phone) => Ask("get_data", "phone", phone).Split('^');
    void Relaunch(string prefs)
    {
        // The base constructor resets statics only once per test, so these two flags are cleared
        // by hand before each later launch in the same test.
        Manager._isInGame = Manager._isOnlineMode = false;
        Launch(prefs);
    }

    /// <summary>
    /// Takes the last word of the most recent 'sms to' line the server printed, which is the code
    /// just sent.
    /// </summary>
    string Code() => Printed.Last(l => l.StartsWith("sms to")).Split(' ').Last();

    [Fact]
    public void StartUpShowsLoginUpdateMaintenanceOrOffline()
    {
        // A fresh launch fills the loading bar and shows the login and first-loading panels; after
        // 2.1 s the menu is shown.
        Relaunch("{\"Training\":1}");
        Run("wait 0.1");
        Assert.Equal(1, Obj("img_loading_progress").GetComponent<Image>().fillAmount);
        Assert.True(Shown("panel_login") && Shown("panel_first_loading"));
        Run("wait 2.1");
        Assert.False(Shown("panel_first_loading"));
        Assert.True(Shown("panel_menu"));

        // A higher server version leads to the update panel, and _updateNow opens the server's
        // update address.
        Server.Version = 2;
        Relaunch(null);
        Run("wait 0.1", "press Sync _updateNow");
        Assert.True(Shown("panel_update") && Said("open " + Server.UpdateUrl));

        Server.Version = 1;
        Server.Maintenance = true;
        Relaunch(null);
        Run("wait 0.1");
        Assert.Contains("تعمیر", TextOf("message_text"));

        // After the offline command, the next launch shows the go-offline panel.
        Run("offline");
        Relaunch(null);
        Run("wait 0.1");
        Assert.True(Shown("panel_go_offline"));
    }

    [Fact]
    public void LoginByPhoneAndCode()
    {
        Relaunch("{\"Training\":1}");
        // Checking the account while offline, then going back online, leaves the login panel with
        // its close button and no loading image.
        Run("wait 0.1", "type txt_phone 09124444444", "offline", "press Sync _checkAccount", "wait 0.1", "online");
        Assert.True(Shown("panel_login") && Shown("login_btn_close") && !Shown("img_loading"));
        // A four-digit phone is refused with a message, while the full number opens the OTP panel.
        Run("type txt_phone 0912", "press Sync _checkAccount", "wait 0.1");
        Assert.Contains("شماره", TextOf("message_text"));
        Run("type txt_phone 09124444444", "press Sync _checkAccount", "wait 0.1");
        Assert.True(Shown("panel_otp"));
        // A two-digit code is refused as incomplete. The wrong code is picked to differ from the
        // one sent: 11111 when 99999 was sent.
        Run("type txt_otp 12", "press Sync _checkOTP", "wait 0.1");
        Assert.Contains("لطفا کد تایید", TextOf("message_text"));
        Run("type txt_otp " + (Code() == "99999" ? "11111" : "99999"), "press Sync _checkOTP", "wait 0.1");
        Assert.Contains("اشتباه", TextOf("message_text"));
        // The right code for a phone the server does not know opens registration and stores that
        // phone in P.
        Run("type txt_otp " + Code(), "press Sync _checkOTP", "wait 0.1");
        Assert.True(Shown("panel_register"));
        Assert.Equal("09124444444", PlayerPrefs.GetString("P"));

        // For an existing player with 3 logins, the code brings the server's score, coins and pay
        // into prefs. RefCode becomes the phone, and LoginCount becomes 3 + 1 = 4, which is also
        // written back to the server.
        Player(Me, "Mina", 120, true, 3);
        Run("type txt_phone " + Me, "press Sync _checkAccount", "wait 0.1");
        Run("type txt_otp " + Code(), "press Sync _checkOTP", "wait 0.2");
        Assert.Equal(Me, PlayerPrefs.GetString("P"));
        Assert.True(Shown("panel_registered_ok"));
        Assert.Equal((120, 30, 1, Me, 4), (PlayerPrefs.GetInt("MaxScore"), PlayerPrefs.GetInt("Coin"), PlayerPrefs.GetInt("Pay"),
            PlayerPrefs.GetString("RefCode"), PlayerPrefs.GetInt("LoginCount")));
        Assert.Equal("4", ServerData(Me)[5]);
        // Relaunching on the saved prefs is enough to count as logged in.
        Relaunch(null);
        Assert.True(Manager._isLogin);
    }

    [Fact]
    public void RegisteringKeepsTheNameAndSendsTheLoginCount()
    {
        // With P set but no name, registration is refused until both first and last names are
        // typed. It then stores N = 1 and leaves the server's login count at 0.
        Relaunch("{\"Training\":1,\"P\":\"09125555555\"}");
        Run("wait 0.1", "press Sync _checkNameUser");
        Assert.True(Shown("panel_register"));
        Run("type inp_name Sara", "press Sync _register", "wait 0.1");
        Assert.Contains("نام", TextOf("message_text"));
        Run("type inp_last_name Rad", "press Sync _register", "wait 0.1");
        Assert.True(Shown("panel_registered_ok") && !Shown("panel_register"));
        Assert.Equal(("09125555555", "1"), (PlayerPrefs.GetString("P"), PlayerPrefs.GetString("N")));
        Assert.Equal("0", ServerData("09125555555")[5]);
    }

    [Fact]
    public void ALaterFetchUpdatesTheDataOrWarnsOfAnotherDevice()
    {
        // The server holds 250 points. A signed-in launch with a matching login count copies
        // score, coins and RefCode into prefs without the device warning.
        Player(Me, "Mina", 250, true);
        Relaunch(LoggedIn.Replace("PAY", "1"));
        Run("wait 0.2");
        Assert.Equal((250, 30, Me), (PlayerPrefs.GetInt("MaxScore"), PlayerPrefs.GetInt("Coin"), PlayerPrefs.GetString("RefCode")));
        Assert.False(Shown("panel_login_count_error"));

        // Raising the server's login count to 7, above the local 1, makes the next launch show the
        // other-device panel.
        Ask("send_login_count", "phone", Me, "login_count", "7");
        Relaunch(null);
        Run("wait 0.2");
        Assert.True(Shown("panel_login_count_error"));
    }

    [Fact]
    public void APaidPlayerSendsScoreAndCoins()
    {
        Player(Me, "Mina", 0, true);
        Relaunch(LoggedIn.Replace("PAY", "1"));
        // Waits past start-up, scores one tap and loses; the server then holds the run's 5 points.
        Run("wait 4.5", "press ButtonManager _startObjs", "tap 02", "wait 0.5", "move Character 2 0", "touch Character Lose_R", "wait 0.1");
        Assert.Equal("5", ServerData(Me)[1]);
        // Coins changed locally reach the server within 8.1 s with no further action.
        PlayerPrefs.SetInt("Coin", 44);
        Run("wait 8.1");
        Assert.Equal("44", ServerData(Me)[2]);
    }

    [Fact]
    public void LeaderboardsListThePlayersBestFirst()
    {
        // Creates two paid players and one unpaid player, and the signed-in player invites the
        // unpaid one, so the invite board has exactly one invite to rank.
        Player("09121111111", "Ali", 300, true);
        Player("09122222222", "Bob", 200, false);
        Player(Me, "Mina", 100, true);
        Ask("invite", "phone", "09122222222", "person", Me);
        Relaunch(LoggedIn.Replace("PAY", "1"));
        Run("wait 0.2", "press Sync _showLeaderBoard", "wait 0.1");
        // Each row is read as the texts of its children: empty rank text, the phone split into
        // '0912' and its last four digits, and the name with the last-name initial.
        var rows = Obj("content_score").transform.Cast<Transform>().Select(t => t.GetComponentsInChildren<Text>().Select(x => x.text).ToArray()).ToList();
        Assert.Equal(2, rows.Count);
        // The list has two rows, highest score first, and the top row carries the rank_1 image.
        // The signed-in player, third by score, appears in the separate self row with '3' and the
        // full phone.
        Assert.Equal(new[] { "", "0912", "", "1111", "Ali A" }, rows[0]);
        Assert.Equal(new[] { "", "0912", "", "2222", "Bob B" }, rows[1]);
        Assert.Equal("rank_1", Obj("content_score").transform.GetChild(0).GetComponentInChildren<CircleCollider2D>().GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "3", "", Me, "", "Mina M" }, Obj("show_self_score").GetComponentsInChildren<Text>().Take(5).Select(t => t.text));
        // Opening the board a second time must leave the first row at y = -50.
        Run("press Sync _showLeaderBoard", "wait 0.1");
        Assert.Equal(-50, Obj("content_score").transform.GetChild(0).localPosition.y);

        Run("press Sync _showInviteLeaderBoard", "wait 0.1");
        // Holding the only invite, the signed-in player ranks 1 on the invite board, and reopening
        // it must not move the first row.
        Assert.Equal(new[] { "1", "", Me, "", "Mina M" }, Obj("show_self_invite").GetComponentsInChildren<Text>().Take(5).Select(t => t.text));
        Assert.Equal("rank_1", Obj("show_self_invite_rank_image").GetComponent<Image>().sprite.name);
        Assert.Equal(2, Obj("content_invite").transform.childCount);
        float first = Obj("content_invite").transform.GetChild(0).localPosition.y;
        Run("press Sync _showInviteLeaderBoard", "wait 0.1");
        Assert.Equal(first, Obj("content_invite").transform.GetChild(0).localPosition.y);
    }

    [Fact]
    public void TheTournamentShowsItsDaysAndWhoMayPlay()
    {
        Player(Me, "Mina", 0, false);
        Relaunch(LoggedIn.Replace("PAY", "1"));
        // With the server clock three days before the start, the waiting image shows, the
        // remaining count reads '3' and one player is counted.
        Run("wait 0.1", "press Sync _syncTimes", "wait 0.1");
        Assert.True(Obj("img_wait_for_tournament").activeSelf);
        Assert.Equal("3", Obj("txt_time_remaining").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("1", TextOf("txt_player_count"));

        // In state 2 an unpaid player sees the payment warning, and the count reads '10', the gap
        // to TournamentEnd.
        Server.TournamentState = 2;
        Relaunch(LoggedIn.Replace("PAY", "0"));
        Run("wait 0.1", "press Sync _syncTimes", "wait 0.1");
        Assert.True(Obj("img_not_pay_warning").activeSelf);
        Assert.Equal("10", Obj("txt_time_remaining").GetComponent<TMPro.TextMeshProUGUI>().text);

        // Without a phone in prefs, the login button shows with the server's tournament text.
        Relaunch("{\"Training\":1}");
        Run("wait 0.1", "press Sync _syncTimes", "wait 0.1");
        Assert.True(Obj("btn_login").activeSelf);
        Assert.Equal(Server.TournamentText, TextOf("txt_tournament_text"));
    }

    [Fact]
    public void TheServersHourAndDayChooseTheGreeting()
    {
        // The stored last visit is five days before the server clock. After start-up the hour is
        // taken from the server, 14, and the gap sets the long-absence flag.
        Relaunch("{\"Training\":1,\"localMonth\":12,\"localDay\":5}");
        Run("wait 2.2");
        Assert.Equal(14, Sync._nowHour);
        Assert.True(Sync._isLongTime);
        // _Restart plays the long-absence greeting, clears the flag and stores the server clock's
        // month and day.
        Run("press ButtonManager _Restart", "wait 0.1");
        Assert.True(Said("play gentleman_long_time"));
        Assert.False(Sync._isLongTime);
        Assert.Equal((12, 10), (PlayerPrefs.GetInt("localMonth"), PlayerPrefs.GetInt("localDay")));

        // One day before, one day after and no stored day all count as recent; the same day a
        // month earlier counts as long.
        foreach (var (lastVisit, longTime) in new[] { (",\"localMonth\":12,\"localDay\":9", false),
            (",\"localMonth\":12,\"localDay\":11", false), (",\"localMonth\":11,\"localDay\":9", true), ("", false) })
        {
            Relaunch("{\"Training\":1" + lastVisit + "}");
            Run("wait 2.2");
            Assert.Equal(longTime, Sync._isLongTime);
        }
    }

    [Fact]
    public void InvitesAnswerWithTheirOwnMessages()
    {
        Player("09121111111", "Ali", 0, true);
        Player("09122222222", "Bob", 0, false);
        // The sender's phone is not on the server when the test begins.
        Relaunch("{\"Training\":1,\"P\":\"09126666666\"}");
        Run("wait 0.1", "press Sync _sendInviteInPanel", "wait 0.1");
        Assert.Contains("کد دعوت معرف", TextOf("message_text"));
        // Each pair is an invite code and a phrase the reply must contain, and a null code
        // registers the sender instead. Order matters: the first code fails because the sender
        // does not exist yet, and the repeat of the accepted code must follow its success.
        var answers = new[]
        {
            ("09121111111", "خطا در ثبت شماره"), (null, ""), ("09126666666", "کد دعوت خودتان"), ("09127777777", "وجود ندارد"),
            ("09122222222", "حضور ندارد"), ("09121111111", "ثبت شد"), ("09121111111", "قبلا")
        };
        foreach (var (code, message) in answers)
        {
            if (code == null)
            {
                Player("09126666666", "Dara", 0, false);
                continue;
            }
            Run("type txt_invite_person_panel " + code, "press Sync _sendInviteInPanel", "wait 0.1");
            Assert.Contains(message, TextOf("message_text"));
        }
        // The one accepted invite raises the inviter's server invite count to 1. An empty code in
        // the register panel gets the same missing-code message as at the start.
        Assert.Equal("1", ServerData("09121111111")[3]);
        Run("type txt_invite_person", "press Sync _sendInviteInRegister", "wait 0.1");
        Assert.Contains("کد دعوت معرف", TextOf("message_text"));
    }

    [Fact]
    public void APurchaseIsRefusedUnlessTheStorePays()
    {
        Player(Me, "Mina", 0, false);
        Relaunch(LoggedIn.Replace("PAY", "0"));
        // _pay opens the failure box. Pressing _buyResultOK as a command and sending the payment
        // are then refused with the printed store-only line, leaving server and prefs unpaid.
        Run("wait 0.1", "press Sync _pay");
        Assert.True(Shown("pay_failed") && Obj("pay_failed_box").GetComponent<Animator>().GetBool("open"));
        Run("press Pay _buyResultOK", "press Sync _IE_SendPay", "wait 0.2");
        Assert.True(Said("only the store answers a purchase"));
        Assert.Equal("0", ServerData(Me)[4]);
        Assert.Equal(0, PlayerPrefs.GetInt("Pay"));

        // Calling _buyResultOK on the component directly is accepted: server and prefs show paid,
        // the success panel opens, and coins reach 13 both locally and on the server.
        Obj("Pay").GetComponent<TestPay>()._buyResultOK();
        Run("wait 0.2");
        Assert.Equal("1", ServerData(Me)[4]);
        Assert.Equal(1, PlayerPrefs.GetInt("Pay"));
        Assert.True(Shown("pay_success"));
        Assert.Equal(13, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("13", ServerData(Me)[2]);

        // Binding port 0 yields a free port, which is released and then used by an HTTP listener.
        // The listener answers every request with status 500 and an HTML body and counts the
        // requests.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var errorPage = new HttpListener();
        errorPage.Prefixes.Add($"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/");
        probe.Stop();
        errorPage.Start();
        int asked = 0;
        Task.Run(() =>
        {
            while (true)
            {
                var c = errorPage.GetContext();
                asked++;
                c.Response.StatusCode = 500;
                c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<html>Internal Server Error</html>"));
                c.Response.Close();
            }
        });
        // Points TestPay's private _URL field at the failing page before another purchase; two
        // requests arrive, coins stay at 13 and no exception is printed.
        typeof(TestPay).GetField("_URL", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Obj("Pay").GetComponent<TestPay>(), errorPage.Prefixes.First());
        Obj("Pay").GetComponent<TestPay>()._buyResultOK();
        Run("wait 0.2");
        errorPage.Close();
        Assert.Equal((2, 13), (asked, PlayerPrefs.GetInt("Coin")));
        Assert.DoesNotContain(Printed, l => l.StartsWith("exception"));

        // The pay result handlers show their own texts for a failure and for a success.
        Run("press Sync _resultPay false", "wait 0.1");
        Assert.Equal("خطا در پرداخت", TextOf("message_text"));
        Run("press Sync _resultPayListener true", "wait 0.1");
        Assert.Equal("Pay Sucessed!", TextOf("message_text"));
    }

    [Fact]
    public void SharingShowsTheInviteOnceUntilFocusReturns()
    {
        Relaunch("{\"Training\":1}");
        // With no RefCode the share text carries '(-)'. After one is set, a second share straight
        // away does not include it.
        Run("wait 0.1", "press SocialShare _shareNow");
        Assert.Contains(Printed, l => l.StartsWith("share text:") && l.Contains("(-)"));
        PlayerPrefs.SetString("RefCode", Me);
        Run("press SocialShare _shareNow");
        Assert.DoesNotContain(Printed, l => l.Contains("(" + Me + ")"));
        // Regaining focus lets the next share print the text with the code and the share sheet
        // title.
        Run("focus true", "wait 0.1", "press SocialShare _shareNow");
        Assert.Contains(Printed, l => l.StartsWith("share text:") && l.Contains("(" + Me + ")"));
        Assert.True(Said("share sheet: Share your high score"));

        // Copying takes the text shown in txt_my_refferal_code and prints it as the clipboard
        // content.
        Obj("txt_my_refferal_code").GetComponent<Text>().text = Me;
        Run("press SocialShare _copyRefferalToClipboard");
        Assert.True(Said("clipboard: " + Me));
    }
}
