/*
 * Drives the game through the stub player loop with scripted steps (wait, tap, press, touch, move,
 * click, focus, pause). It then checks the state that follows: scene name, UI texts, shown panels,
 * prefs, object positions and printed log lines. The tests cover the start-up menu, scoring, the
 * danger and diamond blocks, group spawning and the losing paths for each voice. Each test begins
 * from a fresh launch, so no state carries over from an earlier test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameLoopTests : GameTest
{
    [Fact]
    public void LaunchOpensTheMenuAndStartsARun()
    {
        Launch();
        Run("wait 0.5");
        Assert.Equal("Main", PlayerLoop.SceneName);
        Assert.Equal("10", TextOf("txt_coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("MaxScore", -1));
        Assert.Equal("On", PlayerPrefs.GetString("Sound"));
        Assert.True(Shown("panel_go_offline"));

        Run("press Sync _offLineMode");
        Assert.False(Shown("panel_first_loading"));
        Assert.False(Shown("panel_go_offline"));

        Run("press ButtonManager _startObjs");
        Assert.True(Shown("panel_game"));
        Assert.False(Shown("panel_menu"));
        Assert.True(Manager._isPlaying && Manager._isGameRunning);

        // Relaunches with seeds 1 to 8 and records, for each one, the background sprite name and
        // the colour pack of the first "ptt" object. At least one seed must give background_4 and
        // at least one must give pack 5, so the first choices depend on the seed.
        var firsts = Enumerable.Range(1, 8).Select(seed =>
        {
            Launch(seed: seed);
            Run("wait 0.1");
            var pack = GameObject.FindGameObjectWithTag("ptt").GetComponentInChildren<SpriteRenderer>().sprite;
            return (Obj("background").GetComponent<SpriteRenderer>().sprite.name, Manager._colorPacks.ToList().FindIndex(p => p.Contains(pack)));
        }).ToList();
        Assert.Contains(firsts, f => f.Item1 == "background_4");
        Assert.Contains(firsts, f => f.Item2 == 5);
    }

    [Fact]
    public void TappingABlockScoresAndBursts()
    {
        StartRun();
        var block = Obj("03").GetComponent<Blocks>();
        Run("tap 03");
        Assert.True(Count("bubble_1") + Count("bubble_2") == 1);
        var burst = Obj("ps_burst").GetComponent<ParticleSystem>();
        Assert.Equal(block._tempSelfColor, burst.startColor);
        // (BindingFlags)36 is Instance (4) with NonPublic (32), so the private _ParticleSize field
        // is read. Its value 0, 1 or 2 picks the expected burst count of 10, 30 or 50; any other
        // value would throw on the index.
        Assert.Equal(new[] { 10, 30, 50 }[(int)typeof(Blocks).GetField("_ParticleSize", (System.Reflection.BindingFlags)36).GetValue(block)], burst.burst.minCount);
        Run("wait 0.5");
        Assert.Equal("5", TextOf("txt_score"));
        Assert.Equal(5, PlayerPrefs.GetInt("MaxScore"));

        Manager._isX2 = true;
        // One tap gave 5, and with _isX2 set the next tap brings the score from 5 to 15, so that
        // tap is worth 10, twice the normal amount.
        Run("tap 04", "wait 0.5");
        Assert.Equal("15", TextOf("txt_score"));
        Run("tap 05", "tap 06", "tap 07", "tap 08");
        Assert.True(Count("bubble_2") > 0);
    }

    [Fact]
    public void TheDangerBlockDoublesTheScoreForAWhile()
    {
        StartRun();
        // Both scores are set to 45 so that tapping 01 is expected to yield the object 01_danger.
        // It must carry the danger sprite and sit more than 5 units below the camera.
        Manager._beforeScore = Manager._score = 45;
        Run("tap 01", "wait 0.1");
        var danger = Obj("01_danger");
        Assert.Equal("danger", danger.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(danger.transform.position.y < Obj("camera").transform.position.y - 5);

        Run("tap 01_danger");
        Assert.True(Manager._isX2);
        Assert.True(Said("vibrate"));
        Assert.True(Count("ps_explosion") == 1);
        Run("wait 1");
        Assert.True(Obj("img_x2_progress").GetComponent<UnityEngine.UI.Image>().fillAmount < 0.9f);
        // After _x2Start the doubling must still hold 7.5 s later and be gone by 8.5 s, which
        // brackets its length between those two times.
        Run("press Manager _x2Start", "wait 7.5");
        Assert.True(Manager._isX2);
        Run("wait 1");
        Assert.False(Manager._isX2);
    }

    [Fact]
    public void TheDiamondBlockGivesACoin()
    {
        StartRun();
        Manager._beforeScore = Manager._score = 6995;
        Run("tap 02", "wait 0.1");
        Assert.Equal("diamond", Obj("01_diamond").transform.GetChild(0).name);

        Run("tap 01_diamond");
        Assert.Equal(11, PlayerPrefs.GetInt("Coin"));
        var flying = Obj("diamond_to_coin").transform;
        float before = Vector2.Distance(flying.position, Obj("img_Coin").transform.position);
        Run("wait 0.2");
        Assert.True(Vector2.Distance(flying.position, Obj("img_Coin").transform.position) < before);
    }

    [Fact]
    public void TheSpawnCheckerAddsGroupsAndEmptyGroupsGo()
    {
        StartRun();
        var checkpoint = Obj("check_spawn");
        Run("touch spawn_cheker check_spawn", "wait 0.1");
        Assert.False(checkpoint.activeSelf);
        var groups = GameObject.FindGameObjectsWithTag("group_1");
        Assert.Equal(2, groups.Length);
        Assert.Equal(-10, groups[1].transform.position.y, 3);
        Run("touch Character point_to_spawn", "touch spawn_cheker check_spawn", "wait 0.1");
        Assert.Equal(-20, GameObject.FindGameObjectsWithTag("group_1")[2].transform.position.y, 3);

        var packs = GameObject.FindGameObjectsWithTag("ptt").Select(p => p.GetComponentInChildren<SpriteRenderer>().sprite)
            .Select(s => Manager._colorPacks.ToList().FindIndex(pack => pack.Contains(s))).ToArray();
        // Consecutive "ptt" objects use consecutive colour packs, wrapping after six; for example
        // pack 5 is followed by pack 0.
        Assert.Equal((packs[0] + 1) % 6, packs[1]);
        Assert.Equal((packs[2] + 1) % 6, packs[3]);

        // Destroying every block of the first group must make that group go, leaving 2 of the 3
        // group_1 objects.
        foreach (var block in groups[0].GetComponentsInChildren<Blocks>()) Object.Destroy(block.gameObject);
        Run("wait 0.1");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("group_1").Length);

        var entered = GameObject.FindGameObjectsWithTag("ptt")[0];
        Run("touch Character ptt", "move Character 0 -25", "wait 0.1");
        // A destroyed GameObject converts to false. The pack the character touched is expected to
        // be gone after the character moves 25 units down.
        Assert.False(entered);
    }

    [Fact]
    public void TouchingALoseTriggerEndsTheRun()
    {
        StartRun();
        Run("tap 02", "wait 0.5", "touch Character Lose_R");
        // The first touch of Lose_R, right after a tap, must not end the run; only after the
        // character moves 2 units along x does the same touch show the lose panel.
        Assert.False(Shown("panel_lose"));
        Run("move Character 2 0", "touch Character Lose_R");
        Assert.True(Said("play aud_lose"));
        Assert.True(Shown("panel_lose"));
        Assert.Equal(1, Obj("sky").GetComponent<SpriteRenderer>().material.GetFloat("_GrayscaleAmount"));
        Assert.Equal(1, Obj("img_ui_3").GetComponent<UnityEngine.UI.Image>().material.GetFloat("_GrayscaleAmount"));
        Run("focus false", "focus true", "pause true");
        // Focus and pause events after a loss must not make any callback throw, since a thrown
        // exception would be printed with the "exception" prefix.
        Assert.DoesNotContain(Printed, l => l.StartsWith("exception"));
        Assert.Equal("1", TextOf("txt_need_coin"));
        Assert.False(ES3.KeyExists("buildingsList_1"));

        // Clearing _isLose allows a second loss, which raises the needed coins from 1 to 2.
        Manager._isLose = false;
        Run("move Character -2 0", "touch Character Lose_L");
        Assert.Equal("2", TextOf("txt_need_coin"));
    }

    [Fact]
    public void LeavingTheTowerSendsTheLoseLine()
    {
        foreach (var (character, voice) in new[] { (0, "gentleman"), (1, "jerk"), (2, "mazandarani") })
        {
            // Repeats for character switch values 0, 1 and 2. Each must play its own voice's lose
            // line exactly once when the character is moved 2.5 units sideways.
            StartRun("{\"Training\":1,\"CharacterSwitch\":" + character + "}");
            Printed.Clear();
            Run("wait 2.5", "click", "press VoiceManager _other", "wait 0.3", "move Character 2.5 0", "wait 0.3");
            Assert.Equal(1, Printed.Count(l => l == "play " + voice + "_lose"));
            // The fifth Animator, at index 4, under that voice's animators object is expected to
            // use the "lose" controller.
            var loseAnimator = Obj(voice + "_animators").GetComponentsInChildren<Animator>()[4];
            Assert.Equal("lose", loseAnimator.runtimeAnimatorController.name);
        }
        // After the last loss the camera must not move during the following second.
        var camera = Obj("camera").transform.position;
        Run("wait 1");
        Assert.Equal(camera, Obj("camera").transform.position);
    }
}
