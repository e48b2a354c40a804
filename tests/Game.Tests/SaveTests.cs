/*
 * Checks when a run is written with ES3 and prefs, and how the next launch rebuilds it. Saves are
 * triggered by focus, pause, Space and quit, and the key is deleted before each trigger so every
 * one is seen to write again. Other tests remove blocks or shapes to show which lists are then
 * left out, relaunch on the same folder to check the restored run, and show which actions drop the
 * save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void FocusPauseQuitAndSpaceSaveTheRun()
    {
        StartRun();
        // Three taps at 5 points give tempScore 15; after check_spawn, losing focus writes two
        // building lists.
        Run("tap 02", "tap 03", "tap 04", "touch spawn_cheker check_spawn", "wait 0.1", "focus false");
        Assert.True(ES3.KeyExists("buildingsList_1") && ES3.KeyExists("buildingsList_2"));
        Assert.Equal(15, PlayerPrefs.GetInt("tempScore"));
        Assert.Equal(7000, PlayerPrefs.GetInt("DiamondRate"));
        Assert.Equal(Obj("Character").transform.position.y, PlayerPrefs.GetFloat("CP_Y"));
        foreach (var save in new[] { "focus true", "pause true", "key Space" })
        {
            ES3.DeleteKey("buildingsList_1");
            Run(save);
            Assert.True(ES3.KeyExists("buildingsList_1"), save);
        }
        ES3.DeleteKey("buildingsList_1");
        // Quitting also saves, and QuitRequested is reset so the test can go on.
        PlayerLoop.Quit();
        Assert.True(ES3.KeyExists("buildingsList_1"));
        PlayerLoop.QuitRequested = false;

        Run("touch Character point_to_spawn", "touch spawn_cheker check_spawn", "wait 0.1", "key Space");
        Assert.True(ES3.KeyExists("buildingsList_3"));
        // With group_1's blocks destroyed, the next save writes no third list; keeping only the
        // first nine shapes likewise stops the first list being written.
        foreach (var block in GameObject.FindGameObjectsWithTag("group_1")[0].GetComponentsInChildren<Blocks>()) Object.Destroy(block.gameObject);
        Run("wait 0.1", "key Space");
        Assert.False(ES3.KeyExists("buildingsList_3"));

        ES3.DeleteKey("buildingsList_1");
        foreach (var shape in GameObject.FindGameObjectsWithTag("shape").Skip(9)) Object.Destroy(shape);
        Run("wait 0.1", "key Space");
        Assert.False(ES3.KeyExists("buildingsList_1"));
    }

    [Fact]
    public void TheNextLaunchRestoresTheRunOnce()
    {
        StartRun();
        // Scores of 45 and then 6995 set before each tap make the saved score 6995 + 5 = 7000. The
        // launch restores it along with the character at (0.5, 0.5).
        Manager._beforeScore = Manager._score = 45;
        Run("tap 02", "wait 0.1");
        Manager._beforeScore = Manager._score = 6995;
        Run("tap 03", "wait 0.5", "touch spawn_cheker check_spawn", "wait 0.1", "move Character 0.5 0.5", "key Space");

        Launch(null);
        Run("wait 0.1");
        var groups = new[] { "group_3", "group_2" }.Select(GameObject.FindGameObjectWithTag).ToArray();
        Assert.All(groups, g => Assert.NotNull(g.GetComponent<Group>()));
        Assert.Empty(GameObject.FindGameObjectsWithTag("group_1"));
        var block = Obj("05");
        var body = block.GetComponent<Rigidbody2D>();
        Assert.True(block.GetComponent<Blocks>() && block.GetComponent<Shape_01>());
        Assert.Equal((RigidbodyConstraints2D.FreezeAll, 2f, 0.5f, 1.5f), (body.constraints, body.mass, body.drag, body.gravityScale));
        Assert.Equal("05", block.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("danger", Obj("01_danger").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Obj("01_danger").GetComponent<CircleCollider2D>().isTrigger);
        Assert.Equal("diamond", Obj("01_diamond").GetComponentInChildren<CapsuleCollider>().GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.All(GameObject.FindGameObjectsWithTag("ptt"), p => Assert.NotNull(p.GetComponent<Patterns>()));
        Assert.Equal(7000, Manager._score);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), Obj("Character").transform.position);
        // The restore deletes the saved run, and play continues from it: tap 05 adds 5, giving
        // 7005.
        Assert.False(ES3.KeyExists("buildingsList_1"));

        Run("press Sync _offLineMode", "press ButtonManager _startObjs", "tap 05", "wait 0.5");
        Assert.Equal("7005", TextOf("txt_score"));
    }

    [Fact]
    public void LosingRetryingResumingAndRestartingDropTheSave()
    {
        StartRun();
        Manager._tmpDefaultDiamondRate = 14000;
        Run("key Space");
        Launch(null);
        Run("wait 0.1");
        Assert.Equal(14000, Manager._tmpDefaultDiamondRate);

        foreach (var drop in new[] { "press Manager _lose", "press Manager _retryLevel", "press Manager _resume", "press ButtonManager _Restart" })
        {
            // Each round saves from a reset run and applies one action that must drop the save.
            // _isLose is then cleared so the next round starts from play.
            Run("press ButtonManager _Reset", "wait 0.1", "key Space");
            Assert.True(ES3.KeyExists("buildingsList_1"));
            Run(drop);
            Assert.False(ES3.KeyExists("buildingsList_1"), drop);
            Manager._isLose = false;
        }
        Assert.Equal(7000, Manager._tmpDefaultDiamondRate);
    }
}
