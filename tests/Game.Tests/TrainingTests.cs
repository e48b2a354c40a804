/*
 * Drives the tutorial and save-load scenes through a scripted harness. Each test launches the game
 * with a save state and feeds Run commands such as wait, touch, tap, press, move and key. It then
 * checks the scene name, shown objects, said or printed output, prefs and the static Training
 * flags. Those static flags carry state between the steps of one test.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrainingTests : GameTest
{
    /// <summary>
    /// Looked up again on each access, so it finds the TrainingManager of whichever scene is loaded
    /// now.
    /// </summary>
    Training Manager => Obj("TrainingManager").GetComponent<Training>();

    [Fact]
    public void TheFirstLaunchRunsTheTutorialAndItsEndOpensMain()
    {
        Launch("{}");
        Run("wait 0.1");
        Assert.Equal("Training", PlayerLoop.SceneName);
        Assert.True(Said("play training_voice_0"));
        Run("touch Character StepEnd");
        Assert.True(Shown("panel_end") && Shown("panel_step_end"));
        // The finished tutorial stores this pref, and the second launch relies on it to open Main
        // instead of Training.
        Assert.Equal(1, PlayerPrefs.GetInt("Training"));
        Run("press TrainingManager _gotoScene 1", "wait 0.1");
        Assert.Equal("Main", PlayerLoop.SceneName);
        Launch(null);
        Run("wait 0.1");
        Assert.Equal("Main", PlayerLoop.SceneName);
    }

    [Fact]
    public void TutorialTapsBurstScoreAndUnlock()
    {
        Launch("{}");
        var locked = Obj("ptt_2").transform.GetChild(0).GetComponent<BlocksTraining>();
        // Locks the ptt_2 block first, so the later check shows that tapping the guided block
        // unlocked it.
        locked._canTouch = false;
        var guided = Obj("ptt_1").transform.GetChild(1).gameObject;
        Run("wait 0.1", "tap " + guided.name);
        Assert.False(Shown("hand_ui") || Shown("hand"));
        Assert.True(Training._isPlaying && locked._canTouch);
        Assert.Equal(Manager._spawnColor[0], Obj("ps_burst").GetComponent<ParticleSystem>().startColor);
        Assert.False(Obj("panel_lead").GetComponent<Animator>().GetBool("ended"));
        Run("wait 0.1");
        // The first tap scores 5; with doubling on, the next tap must add 10 to reach 15.
        Assert.Equal("5", TextOf("txt_score"));
        Training._isX2 = true;
        Run("tap " + locked.name, "wait 0.1");
        Assert.Equal("15", TextOf("txt_score"));
    }

    [Fact]
    public void TheStepsFireOnceEach()
    {
        Launch("{}");
        Run("wait 0.1", "touch Character Step2", "wait 1.1");
        Assert.True(Said("play training_voice_1"));
        Run("touch Character Step3");
        // Step 3 pauses play until _setStep3Off is pressed.
        Assert.False(Training._isPlaying);
        Run("wait 1.1");
        Assert.True(Said("play training_voice_2") && Shown("panel_step3") && Shown("panel_character"));
        Run("press TrainingManager _setStep3Off");
        Assert.True(Training._isPlaying);

        Run("touch Character Step4");
        Assert.True(Shown("panel_step4") && Shown("panel_character_danger") && Shown("hand_danger"));
        Assert.True(Obj("01_danger").GetComponent<BlocksTraining>()._canTouch);
        // During step 4 only the danger block takes touches; the ptt_8 block stays locked.
        Assert.False(Obj("ptt_8").transform.GetChild(0).GetComponent<BlocksTraining>()._canTouch);
        Run("press TrainingManager _setStep4Off");
        Assert.True(Training._isPlaying && Manager._stepChecked[3]);

        Run("touch Character _voice_3");
        Assert.True(Said("play training_voice_3"));
        // The _voice_3 trigger hides itself after playing, so it cannot fire twice.
        Assert.False(Shown("_voice_3"));
    }

    [Fact]
    public void TheTutorialDangerBlockDoublesTheScore()
    {
        Launch("{}");
        Run("wait 0.1", "tap 01_danger");
        Assert.True(Count("ps_explosion") == 1 && Said("vibrate") && Training._isX2);
        // Nine seconds later the doubling from the danger block has ended.
        Run("wait 9");
        Assert.False(Training._isX2);
    }

    [Fact]
    public void LosingTheTutorialReloadsItQuietly()
    {
        Launch("{}");
        Run("wait 0.1", "touch Character Lose", "wait 0.5");
        // After 0.5 seconds the reload has not happened yet, so one manager still exists.
        Assert.Equal(1, Count("TrainingManager"));
        // Clearing the log lets the next checks see only what the reload prints.
        Printed.Clear();
        Run("wait 0.6");
        // The reload opens Training again but does not replay the intro voice.
        Assert.True(Said("scene Training") && !Said("play training_voice_0"));

        Run("move Character 2.5 0", "wait 0.1", "touch Character Step2", "touch Character Step3", "wait 1.1");
        Assert.True(Training._isLose);
        // While the lost state holds, the step triggers stay silent.
        Assert.False(Said("play training_voice_1") || Said("play training_voice_2"));
    }

    [Fact]
    public void TappingTheTutorialCharacterMutesIt()
    {
        Launch("{}");
        Run("wait 0.1", "tap Character");
        // A tap before step 3 has been closed leaves the character unmuted.
        Assert.False(Training._charMute);
        Run("touch Character Step3", "wait 1.1", "press TrainingManager _setStep3Off", "tap Character");
        Assert.True(Training._charMute);
        Assert.Equal("mouth_mute", Obj("mouth").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(Obj("mouth").GetComponent<Animator>().enabled);
        Printed.Clear();
        Run("touch Character _voice_3");
        // Muting also stops the step voices from playing.
        Assert.False(Said("play training_voice_3"));
        Run("tap Character");
        Assert.False(Training._charMute);
        Assert.Equal("mouth_unmute", Obj("mouth").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheSaveLoadSceneShowsTheSavedPrefabOrAnError()
    {
        StartRun();
        Run("press ButtonManager _sceneChange 2", "wait 0.1");
        Assert.Equal("SaveLoad", PlayerLoop.SceneName);
        Assert.False(Shown("panel_err"));
        Assert.Equal(1, Count("eee"));
        Run("key Escape", "wait 0.1");
        Assert.Equal("Main", PlayerLoop.SceneName);

        PlayerLoop.Resources.Remove("Temps/eee");
        // Without the eee resource and with this save file written, loading reaches SaveLoad but
        // shows the error panel.
        File.WriteAllText(Path.Combine(Data, "MMD.unity"), "SaveLoad");
        Run("press ButtonManager _loadGame", "wait 0.1");
        Assert.Equal("SaveLoad", PlayerLoop.SceneName);
        Assert.True(Shown("panel_err"));
    }
}
