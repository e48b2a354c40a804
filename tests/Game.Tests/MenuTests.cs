/*
 * Drives the menu and in-run screens through typed commands and checks the resulting panels,
 * static Manager and Character fields, prefs and the printed log. Most tests begin with StartRun,
 * which launches, goes offline and starts a run. Lose then ends that run on the right-hand lose
 * trigger. Between commands, tests set static fields such as Manager._coin or Sync._nowHour
 * directly to force a branch. Each test relies on the base class for reset statics and a fresh
 * data folder.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Scores once by tapping block 02, then moves the character to x = 2 and fires its Lose_R
    /// trigger; the resume test shows the tap is worth 5 points.
    /// </summary>
    void Lose() => Run("tap 02", "wait 0.5", "move Character 2 0", "touch Character Lose_R");

    [Fact]
    public void ResumingPaysCoinsAndKeepsTheScore()
    {
        StartRun();
        Lose();
        // Resuming clears the lose flag and keeps the 5 points from the tap, and the Coin pref
        // reads 9 afterwards.
        Run("press Manager _resume", "wait 0.5");
        Assert.True(Shown("panel_game"));
        Assert.False(Manager._isLose);
        Assert.Equal(5, Manager._score);
        Assert.Equal(9, PlayerPrefs.GetInt("Coin"));

        Run("move Character 2 0", "touch Character Lose_R");
        // A balance of 1 coin makes the second resume fail: a message box with the expected phrase
        // and the invite button appear instead of the game panel.
        Manager._coin = 1;
        Run("press Manager _resume", "wait 0.2");
        Assert.True(Shown("message_box"));
        Assert.Contains("سکه کافی", TextOf("message_text"));
        Assert.True(Shown("btn_invite_message_box"));
    }

    [Fact]
    public void RetryAndRestartBeginAgain()
    {
        StartRun();
        Lose();
        // _retry clears the lose flag and the score and puts the character back at its start
        // position (0, 1.17, 0).
        Run("press Manager _retry");
        Assert.False(Manager._isLose);
        Assert.Equal(0, Manager._score);
        Assert.Equal(new Vector3(0, 1.17f, 0), Obj("Character").transform.position);

        // After a second loss, _retryLevel goes straight back into play, while _Restart returns to
        // the menu with the score at 0.
        Run("move Character 2 0", "touch Character Lose_R", "press Manager _retryLevel", "wait 0.2");
        Assert.True(Manager._isPlaying && Shown("panel_game"));

        Run("press ButtonManager _Restart", "wait 0.2");
        Assert.True(Shown("panel_menu") && Manager._score == 0);
        // The x2 flag is set by hand so that _Reset is seen to clear it.
        Manager._isX2 = true;
        Run("press ButtonManager _Reset", "wait 0.2");
        Assert.False(Manager._isX2);

        // _RestartUnLose is pressed during a live run, not after a loss; it prints the save
        // message and keeps the 5 points from tap 02.
        Run("press ButtonManager _startObjs", "tap 02", "wait 0.5", "press ButtonManager _RestartUnLose", "wait 0.2");
        Assert.True(Said("Saved Done!"));
        Assert.Equal(5, Manager._score);
    }

    [Fact]
    public void PauseHidesThePlayAndStopsTime()
    {
        StartRun();
        // One tap leaves a single ps_burst effect. Pausing must remove it, freeze time and hide
        // the block and character sprites.
        Run("tap 02");
        Assert.Equal(1, Count("ps_burst"));
        Run("press Manager _pause", "wait 0.5");
        Assert.True(Shown("panel_pause"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, Count("ps_burst"));
        Assert.False(Obj("03").GetComponent<SpriteRenderer>().enabled || Obj("Character").GetComponent<SpriteRenderer>().enabled);

        Run("press Manager _unPause");
        Assert.Equal(1, Time.timeScale);
        // Pausing and at once unpausing, followed by half a second of play, must still leave time
        // running and both sprites shown.
        Run("press Manager _pause", "press Manager _unPause", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Obj("03").GetComponent<SpriteRenderer>().enabled && Obj("Character").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void MuteSilencesSoundsAndVoicesAndIsKept()
    {
        StartRun();
        // Before muting, a button press prints its clip. After muting, the log is cleared and must
        // gain no 'play ' line from a click, a character change, a tap and eight seconds of play.
        Run("press ButtonManager _playButtonAudio");
        Assert.True(Said("play aud_click"));
        Run("press ButtonManager _mute");
        Assert.True(Manager._isMute && On("btn_unmute") && !On("btn_mute") && On("btn_pause_unmute"));
        Assert.Equal("Off", PlayerPrefs.GetString("Sound"));
        Assert.False(Obj("aud_click").GetComponent<AudioSource>().enabled);
        Assert.False(Obj("jerk_hello").GetComponent<AudioSource>().enabled);
        Printed.Clear();
        Run("press ButtonManager _playButtonAudio", "press ButtonManager _charAnimToDown", "tap 03", "wait 8");
        Assert.DoesNotContain(Printed, l => l.StartsWith("play "));

        // Launch(null) keeps the prefs file the game wrote, so the mute state survives the
        // relaunch; pressing _mute again turns sound back on.
        Launch(null);
        Run("wait 0.1");
        Assert.True(Manager._isMute && Shown("btn_unmute"));
        Run("press ButtonManager _mute");
        Assert.True(!Manager._isMute && On("btn_mute") && Obj("jerk_hello").GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void ChangingCharacterCyclesAndEndsTheHint()
    {
        // The game is launched without starting a run, so the training panel and the
        // character-switch hint are still up and the menu coin image is hidden.
        Launch();
        Run("wait 0.1", "press Sync _offLineMode");
        Assert.True(Shown("panel_training") && Shown("hand_char_switch") && !Shown("img_coin_menu"));
        Run("press ButtonManager _charAnimToDown");
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterSwitch"));
        Assert.True(Said("play aud_menu_jerk"));
        Assert.Equal("pre_jerk", Obj("spr_pre_char").GetComponent<Image>().sprite.name);
        Assert.False(Shown("panel_training") || Shown("hand_char_switch"));
        // Two more switches after the first bring _charSwitch back to 0, so the selection wraps
        // after three steps.
        Run("press ButtonManager _charAnimToDown", "press ButtonManager _charAnimToDown");
        Assert.Equal(0, Manager._charSwitch);

        // Ending training stores CharacterTraining = 1 and shows the menu coin; a later
        // first-training check no longer opens the training panel.
        Run("press Manager _setTrainingOff", "press Manager _setMenuAnimationTopButtons");
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterTraining"));
        Assert.True(Shown("img_coin_menu") && !Shown("spr_character_move"));
        Run("press Manager _trainingFirstCheck");
        Assert.False(Shown("panel_training"));
    }

    [Fact]
    public void TheCharacterSpeaksThroughItsVoice()
    {
        // Hour 12 and CharacterSwitch 2 select this voice. MaxScore 3 is below the first tap's 5
        // points, and the record line is expected after that tap.
        Sync._nowHour = 12;
        StartRun("{\"Training\":1,\"CharacterSwitch\":2,\"MaxScore\":3}");
        Assert.True(Said("play mazandarani_hello"));
        Run("wait 4.4", "tap 02", "wait 2");
        Assert.True(Said("play mazandarani_record"));
        Assert.True(Said("play mazandarani_training") || Said("play mazandarani_other"));
        // Setting both scores to 100 brings the marketing line within a second, and 15 idle
        // seconds bring the waiting line.
        Manager._score = Manager._beforeScore = 100;
        Run("wait 1");
        Assert.True(Said("play mazandarani_marketing"));
        Run("wait 15");
        Assert.True(Said("play mazandarani_wait"));

        var talk = Obj("mazandarani_animators").GetComponent<Animator>();
        // The first tap on the character shows the mute controller and no talking. After half a
        // second, a second tap makes it talk with the none controller.
        Run("tap Character");
        Assert.False(Character._isTalking);
        Assert.Equal("mute", talk.runtimeAnimatorController.name);
        Run("wait 0.5", "tap Character");
        Assert.True(Character._isTalking);
        Assert.Equal("none", talk.runtimeAnimatorController.name);

        // After _stopVoice, six clicks two seconds apart must not start the training or other
        // lines.
        Run("press Character _stopVoice");
        Printed.Clear();
        Run("click", "wait 2", "click", "wait 2", "click", "wait 2", "click", "wait 2", "click", "wait 2", "click", "wait 2");
        Assert.DoesNotContain(Printed, l => l == "play mazandarani_training" || l == "play mazandarani_other");
    }

    [Fact]
    public void TheGreetingFollowsTheHour()
    {
        // Said searches every line printed in the test, so the later assertions see both launches.
        Sync._nowHour = 23;
        StartRun();
        Assert.True(Said("play gentleman_in_night") || Said("play gentleman_hello"));
        Assert.False(Said("play gentleman_in_day"));
        // The hour is changed before _Restart so the greeting is chosen again; 7.5 idle seconds
        // then bring the waiting line.
        Sync._nowHour = 5;
        Run("press ButtonManager _Restart", "wait 0.1");
        Assert.True(Said("play gentleman_in_day") || Said("play gentleman_hello"));
        Assert.False(Said("play gentleman_in_night"));
        Run("wait 7.5");
        Assert.True(Said("play gentleman_wait"));
    }

    [Fact]
    public void BackgroundsChangeOnTimeAndOnTheWayDown()
    {
        StartRun();
        // With _backgroundSwitch at 3, 21 seconds bring the timed change: the fading layer shows
        // background_1 and the main background's animator has 'off' set.
        Manager._backgroundSwitch = 3;
        Run("wait 21");
        Assert.Equal("background_1", Obj("background_fade").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Obj("background").GetComponent<Animator>().GetBool("off"));

        Manager._backgroundSwitch = 3;
        // Moving 15 units down with the switch at 3 adds a second background_changer root. It
        // holds background_1 and background_2 in that order, passage_1 is at full white and no
        // exception is printed.
        Run("move Character 0 -15", "wait 3");
        var changers = PlayerLoop.Roots.Where(r => r.name == "background_changer").ToList();
        Assert.Equal(2, changers.Count);
        Assert.Equal(new[] { "background_1", "background_2" }, changers[1].transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(Color.white, Obj("passage_1").GetComponent<SpriteRenderer>().color);
        Assert.DoesNotContain(Printed, l => l.StartsWith("exception"));
    }

    [Fact]
    public void MessageBoxLogoutAndButtons()
    {
        StartRun();
        // Text, invite button and visibility are set by separate presses. _messageBuyOK then
        // replaces the text and hides the invite button.
        Run("press Manager _MessageText hello", "press Manager _MessageInvite true", "press Manager _MessageBox true");
        Assert.True(Shown("message_box") && Shown("btn_invite_message_box"));
        Assert.Equal("hello", TextOf("message_text"));
        Run("press Manager _MessageBox false", "wait 0.2", "press Manager _messageBuyOK paid");
        Assert.Equal("paid", TextOf("message_text"));
        Assert.False(Shown("btn_invite_message_box"));

        // _info and the leaderboard sound only print here: an 'open' line with the given address
        // and a 'play' line.
        Run("press ButtonManager _info https://info.example", "press ButtonManager _playLeaderBoardAud");
        Assert.True(Said("open https://info.example") && Said("play aud_leader_board"));
        // panel_share is turned on by hand first. The next presses set Animator bools on the named
        // objects, which are checked one by one below.
        Obj("panel_share").SetActive(true);
        Run("press menu_char_anim _setAnimatorTrue played", "press ButtonManager _startAnimScoreAndInviteBoard x2_anim",
            "press ButtonManager _setPanelShare panel_share", "press ButtonManager _setPanelLogOutAnim txt_score");
        Assert.True(Obj("menu_char_anim").GetComponent<Animator>().GetBool("played"));
        Assert.True(Obj("x2_anim").GetComponent<Animator>().GetBool("played"));
        Assert.True(Obj("panel_share_box").GetComponent<Animator>().GetBool("open"));
        Assert.True(Obj("txt_score").GetComponent<Animator>().GetBool("open"));

        Run("move cloud 6.5 3", "wait 0.1");
        // With precision 0 both sides are rounded to whole numbers, so the assertion passes while
        // the cloud's absolute x is between 5.5 and 6.5.
        Assert.Equal(6, System.Math.Abs(Obj("cloud").transform.position.x), 0);
        var sun = Obj("sun").transform.rotation;
        // A tap and 1.1 s must turn the sun and leave no bubble_1 or bubble_2 in the scene.
        Run("tap 03", "wait 1.1");
        Assert.NotEqual(sun, Obj("sun").transform.rotation);
        Assert.Equal(0, Count("bubble_1") + Count("bubble_2"));

        // Logout reloads Main and deletes the stored phone P while keeping CharacterTraining;
        // Escape then prints 'quit' and sets QuitRequested.
        PlayerPrefs.SetString("P", "09120000000");
        Run("press Manager _logout", "wait 0.1");
        Assert.Equal("Main", PlayerLoop.SceneName);
        Assert.True(!PlayerPrefs.HasKey("P") && PlayerPrefs.HasKey("CharacterTraining"));
        Run("key Escape");
        Assert.True(Said("quit") && PlayerLoop.QuitRequested);
    }
}
