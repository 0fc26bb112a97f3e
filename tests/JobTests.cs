// One test for each job of the scripts, then the rules and error paths that the jobs rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, as the assembly attribute sets, because they share static state such as
/// PlayerPrefs, the active scene and static flags on the scripts.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Engine.Reset runs ahead of every test.
    /// </summary>
    public JobTests() => Engine.Reset();

    /// <summary>
    /// The channel id goes in as text through GetChannel; it is the numeric value of ChannelType,
    /// as the native and full-screen test sends ((int)channel).ToString().
    /// </summary>
    static AdManager Ads(string channel)
    {
        var ads = new GameObject("AdManager").AddComponent<AdManager>();
        ads.gameObject.SendMessage("GetChannel", channel);
        return ads;
    }

    [Fact]
    public void App_keeps_the_screen_on_at_60_frames()
    {
        // Both settings start at 0, so the asserts pass only if App writes them during the
        // one-frame run.
        Screen.sleepTimeout = Application.targetFrameRate = 0;
        new GameObject("App").AddComponent<App>();
        Host.Run(1 / 60f);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void Banner_is_asked_for_after_3_1_s_then_every_15_s_until_played()
    {
        var ads = Ads("4");
        // Nothing is asked for in the first 3 s, and a request has gone out by 3.2 s, so the first
        // one falls between the two.
        Assert.Equal("none", Host.Run(3f));
        Assert.Equal("PlayBanner()", Host.Run(0.2f));
        // The banner is still unplayed, so another request comes within the next 15 s.
        Assert.Equal("PlayBanner()", Host.Run(15f));
        // After OnBannerPlayed, 30 s pass with no request, so the repeat has stopped.
        ads.gameObject.SendMessage("OnBannerPlayed");
        Assert.Equal("none", Host.Run(30f));
    }

    [Fact]
    public void Banner_on_Mi_comes_every_31_s_and_its_closes_do_not_count()
    {
        var ads = Ads("6");
        // 34 s hold only the first request, near 3.1 s; the next, 31 s later near 34.1 s, lands in
        // the extra 0.3 s.
        Assert.Equal("PlayBanner()", Host.Run(3.2f + 30.8f));
        Assert.Equal("PlayBanner()", Host.Run(0.3f));
        // Six closes, one more than the Meta limit, still each get a banner within 31.1 s, so on
        // this channel closes leave the schedule alone.
        for (int close = 1; close <= 6; close++)
        {
            ads.gameObject.SendMessage("OnBannerClosed");
            Assert.Equal("PlayBanner()", Host.Run(31.1f));
        }
    }

    [Fact]
    public void Banner_closes_on_Meta_wait_60_s_and_stop_it_after_five()
    {
        var ads = Ads("4");
        Host.Run(3.2f);
        // Marking the banner played stops the 15 s repeat, so any later request comes from a
        // close.
        ads.gameObject.SendMessage("OnBannerPlayed");
        for (int close = 1; close <= 5; close++)
        {
            ads.gameObject.SendMessage("OnBannerClosed");
            // Nothing by 59.8 s and a request by 60.2 s bracket the 60 s wait; after the fifth
            // close the wait ends with no request.
            Assert.Equal("none", Host.Run(59.8f));
            Assert.Equal(close < 5 ? "PlayBanner()" : "none", Host.Run(0.4f));
        }
    }

    [Fact]
    public void Channel_that_is_no_number_throws_and_asks_for_nothing()
    {
        var ads = new GameObject("AdManager").AddComponent<AdManager>();
        // "meta" is not an integer, so a FormatException comes out of SendMessage, and 4 s, past
        // the 3.1 s banner time, still bring no request.
        Assert.Throws<FormatException>(() => ads.gameObject.SendMessage("GetChannel", "meta"));
        Assert.Equal("none", Host.Run(4f));
    }

    [Fact]
    public void Reward_video_runs_its_callback_when_played()
    {
        var ads = Ads("2");
        bool rewarded = false;
        ads.PlayRewardVideo(() => rewarded = true);
        // Run(0) collects the recorded calls without moving time on; True here and False in the
        // next test follow whether a callback was passed.
        Assert.Equal("PlayRewardVideo(True)", Host.Run(0));
        ads.gameObject.SendMessage("OnRewardVideoPlayed");
        Assert.True(rewarded);
    }

    [Fact]
    public void Reward_video_without_callback_plays_on_the_third_call_on_Oppo_only()
    {
        var ads = Ads("1");
        // Without a callback on Oppo, the first two calls send nothing and the third sends one
        // request.
        ads.PlayRewardVideo();
        ads.PlayRewardVideo();
        Assert.Equal("none", Host.Run(0));
        ads.PlayRewardVideo();
        Assert.Equal("PlayRewardVideo(False)", Host.Run(0));
        // On channel 2, three calls without a callback send nothing at all.
        ads.gameObject.SendMessage("GetChannel", "2");
        for (int call = 0; call < 3; call++)
            ads.PlayRewardVideo();
        Assert.Equal("none", Host.Run(0));
    }

    [Fact]
    public void Native_and_full_screen_ads_are_asked_for_on_their_channels_only()
    {
        var ads = new GameObject("AdManager").AddComponent<AdManager>();
        // Switches the channel, makes one request and reports whether any call reached the bridge.
        bool Asks(ChannelType channel, Action ask)
        {
            ads.gameObject.SendMessage("GetChannel", ((int)channel).ToString());
            ask();
            return Host.Run(0) != "none";
        }
        var channels = Enum.GetValues<ChannelType>();
        // Enum.GetValues returns members in value order, so each expected array is in that order
        // too.
        Assert.Equal(new[] { ChannelType.ChannelType_Oppo, ChannelType.ChannelType_Vivo, ChannelType.ChannelType_HuaWei, ChannelType.ChannelType_Mi }, channels.Where(c => Asks(c, ads.PlayNative)));
        Assert.Equal(new[] { ChannelType.ChannelType_Meta, ChannelType.ChannelType_Pangle }, channels.Where(c => Asks(c, ads.PlayFullScreenVideo)));
        // MoreGames is checked on the channel the last loop left set, the last member of
        // ChannelType.
        ads.MoreGames();
        Assert.Equal("MoreGames()", Host.Run(0));
    }

    [Fact]
    public void Back_key_quits_through_both_bridges()
    {
        new GameObject("AdManager").AddComponent<AdManager>();
        new GameObject("AndroidInterface").AddComponent<AndroidInterface>();
        // This first run clears startup calls, so the next result holds only what the key causes.
        Host.Run(0);
        // Escape and Backspace each give two Quit() calls, one through each bridge.
        Assert.Equal("Quit(), Quit()", Host.Run(1 / 60f, KeyCode.Escape));
        Assert.Equal("Quit(), Quit()", Host.Run(1 / 60f, KeyCode.Backspace));
    }

    [Fact]
    public void A_second_bridge_destroys_its_own_object()
    {
        var first = new GameObject("AdManager").AddComponent<AdManager>();
        var second = new GameObject("AdManager").AddComponent<AdManager>();
        Host.Run(1 / 60f);
        // The first instance keeps AdManager.Instance; after one frame the second compares equal
        // to null, which is how a destroyed object compares.
        Assert.Same(first, AdManager.Instance);
        Assert.True(second == null);
    }

    [Fact]
    public void Android_interface_keeps_the_contact_flag_and_runs_the_latest_ad_callback()
    {
        // The flag starts false and the activity answer true, so the assert below shows the answer
        // was read.
        AndroidInterface.contactUsControl = false;
        Engine.ActivityAnswers["ContactUsControl"] = true;
        var bridge = new GameObject("AndroidInterface").AddComponent<AndroidInterface>();
        // The flag is read as the component is added, with no frame run.
        Assert.True(AndroidInterface.contactUsControl);
        string played = null;
        bridge.GameStart();
        bridge.GameFinish();
        bridge.PlayAd(() => played = "first");
        // Only the latest callback runs on OnAdPlayed; the first is replaced.
        bridge.PlayAd(() => played = "second");
        bridge.gameObject.SendMessage("OnAdPlayed");
        Assert.Equal("second", played);
        // All five activity calls are recorded in call order, the flag query first.
        Assert.Equal("ContactUsControl(), GameStart(), GameFinish(), PlayAd(), PlayAd()", Host.Run(0));
    }

    [Fact]
    public void Ad_panel_counts_plays_and_switches_slots()
    {
        var panel = Host.AdPanel();
        // Two UpdatePlayCount messages with id "3" show as a count of 2 in grid child 3.
        var slot = panel.transform.Find("grid").GetChild(3);
        panel.gameObject.SendMessage("UpdatePlayCount", "3");
        panel.gameObject.SendMessage("UpdatePlayCount", "3");
        Assert.Equal("2", slot.Find("count").GetComponent<Text>().text);
        // Clicks toggle the slot: the first turns its background white, the second back to gray.
        Host.Click(slot, "button");
        Assert.Equal(Color.white, slot.Find("button/bg").GetComponent<Image>().color);
        Host.Click(slot, "button");
        Assert.Equal(Color.gray, slot.Find("button/bg").GetComponent<Image>().color);
    }

    [Fact]
    public void Ad_panel_takes_an_empty_timer_as_0_and_stops_the_loop()
    {
        var panel = Host.AdPanel();
        var slot = panel.transform.Find("grid").GetChild(4);
        // After slot 4 is switched on, a timer of "5" and then "" leaves the private loopReward
        // flag false, read here by reflection, so the empty entry counts as 0 and ends the loop.
        Host.Click(slot, "button");
        slot.Find("input").GetComponent<InputField>().onEndEdit.Invoke("5");
        slot.Find("input").GetComponent<InputField>().onEndEdit.Invoke("");
        Assert.False((bool)typeof(AdOffline).GetField("loopReward", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel));
    }

    [Fact]
    public void Consent_dialog_shows_details_and_on_agree_loads_lvl_1()
    {
        var dialog = Host.Dialog();
        var detail = dialog.transform.Find("Detail").gameObject;
        // DetailButton shows the Detail child and its Cancel button hides it again.
        Host.Click(dialog, "DetailButton");
        Assert.True(detail.activeSelf);
        Host.Click(dialog, "Detail/Cancel");
        Assert.False(detail.activeSelf);
        Host.Click(dialog, "AgreeButton");
        // One frame after agreeing, firstgame is 1, the dialog is destroyed and, with no saved
        // scene, "lvl 1" is active.
        Host.Run(1 / 60f);
        Assert.Equal(1, PlayerPrefs.GetInt("firstgame"));
        Assert.True(dialog == null);
        Assert.Equal("lvl 1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Consent_dialog_loads_the_saved_scene()
    {
        // A saved "last" scene name is loaded instead of "lvl 1".
        PlayerPrefs.SetString("last", "lvl 7");
        Host.Click(Host.Dialog(), "AgreeButton");
        Assert.Equal("lvl 7", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AutoDestroy_lives_its_delay_set_before_it_wakes()
    {
        var timed = new GameObject("timed");
        // The object is inactive while the component is added, so delayTime = 2 is set before the
        // component wakes on SetActive(true); it survives 1.9 s and is gone by 2.1 s.
        timed.SetActive(false);
        timed.AddComponent<AutoDestroy>().delayTime = 2;
        timed.SetActive(true);
        Host.Run(1.9f);
        Assert.True(timed != null);
        Host.Run(0.2f);
        Assert.True(timed == null);
    }

    [Fact]
    public void AutoRotate_turns_40_degrees_of_yaw_a_second()
    {
        var spinner = new GameObject("spinner").AddComponent<CFX2_AutoRotate>();
        Host.Run(1f);
        // After 1 s of frames the yaw is 40, to two decimal places.
        Assert.Equal(40f, spinner.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void AutoDestructShuriken_goes_once_all_its_systems_stop()
    {
        var effect = Host.Effect("burst");
        effect.gameObject.AddComponent<CFX_AutoDestructShuriken>();
        // After effect.Stop() the object still exists at 1 s; it goes within 0.5 s of child 0's
        // system being stopped too.
        effect.Stop();
        Host.Run(1f);
        Assert.True(effect != null);
        effect.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        Host.Run(0.5f);
        Assert.True(effect == null);
    }

    [Fact]
    public void AutoDestructShuriken_only_deactivates_and_checks_again_when_enabled()
    {
        var effect = Host.Effect("pooled");
        effect.gameObject.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        foreach (var system in effect.GetComponentsInChildren<ParticleSystem>())
            system.Stop();
        Host.Run(0.6f);
        // With OnlyDeactivate the object is deactivated rather than destroyed, within 0.6 s.
        Assert.False(effect.gameObject.activeSelf);
        // Reactivating restarts the check: the systems are still stopped, so it is deactivated
        // again and still exists.
        effect.gameObject.SetActive(true);
        Host.Run(0.6f);
        Assert.False(effect.gameObject.activeSelf);
        Assert.True(effect != null);
    }

    [Fact]
    public void Container_goes_with_its_last_child()
    {
        var container = new GameObject("container").AddComponent<CFX_AutodestructWhenNoChildren>();
        var child = Host.Child(container.transform, "child");
        Host.Run(1f);
        Assert.True(container != null);
        // The container stays while it has a child and is gone within two frames of the child's
        // destruction.
        UnityEngine.Object.Destroy(child);
        Host.Run(2 / 60f);
        Assert.True(container == null);
    }

    [Fact]
    public void RandomDir_draws_each_angle_between_min_and_max()
    {
        var random = new GameObject("random");
        // min and max are set while the object is inactive, so they are in force when it wakes;
        // the angles are read with no frame run, so they are drawn on activation.
        random.SetActive(false);
        var dir = random.AddComponent<CFX_Demo_RandomDir>();
        dir.min = new Vector3(10, 20, 30);
        dir.max = new Vector3(11, 21, 31);
        random.SetActive(true);
        var angles = random.transform.eulerAngles;
        Assert.InRange(angles.x, 10f, 11f);
        Assert.InRange(angles.y, 20f, 21f);
        Assert.InRange(angles.z, 30f, 31f);
    }

    [Fact]
    public void RotateCamera_orbits_a_quarter_turn_in_3_s_until_stopped()
    {
        var orbit = new GameObject("camera").AddComponent<CFX_Demo_RotateCamera>();
        orbit.rotationCenter = new GameObject("center").transform;
        // From 10 units along x around a center at the origin, 3 s of orbit end at x 0, z -10: a
        // quarter turn.
        orbit.transform.position = new Vector3(10, 0, 0);
        Host.Run(3f);
        Assert.Equal(0f, orbit.transform.position.x, 3);
        Assert.Equal(-10f, orbit.transform.position.z, 3);
        // The static rotating flag halts the orbit, and z stays -10 through 1 s; it is set back
        // because static state outlives the test.
        CFX_Demo_RotateCamera.rotating = false;
        Host.Run(1f);
        CFX_Demo_RotateCamera.rotating = true;
        Assert.Equal(-10f, orbit.transform.position.z, 3);
    }

    [Fact]
    public void ShurikenThreadFix_holds_emission_one_frame_then_plays()
    {
        var effect = Host.Effect("fixed");
        var systems = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (var system in systems)
            system.Stop();
        effect.gameObject.AddComponent<CFX_ShurikenThreadFix>();
        // Right after AddComponent emission is off on every system; one frame later each has
        // emission on and is alive.
        Assert.All(systems, system => Assert.False(system.enableEmission));
        Host.Run(1 / 60f);
        Assert.All(systems, system => Assert.True(system.enableEmission && system.IsAlive(false)));
    }

    [Fact]
    public void Destroyer_takes_balls_only_pulls_and_shrinks_them_then_destroys()
    {
        var destroyer = Host.Destroyer();
        var ball = Host.Ball("Ball");
        var wall = Host.Ball("Wall");
        // Only the object named Ball is taken: its component is disabled at once, while Wall is
        // left alone.
        destroyer.gameObject.SendMessage("OnTriggerEnter2D", ball);
        destroyer.gameObject.SendMessage("OnTriggerEnter2D", wall);
        Assert.False(ball.enabled);
        Host.Run(1 / 60f);
        // One frame scales the ball to 0.9 and brings it to y -1.
        Assert.Equal(0.9f, ball.transform.localScale.x, 4);
        Assert.Equal(-1f, ball.transform.position.y, 4);
        // The ball still exists after 43 frames (1 + 42) and is gone after the 44th.
        Host.Run(42 / 60f);
        Assert.True(ball != null);
        Host.Run(1 / 60f);
        Assert.True(ball == null);
        // Wall keeps its component enabled and its scale at one.
        Assert.True(wall.enabled);
        Assert.Equal(Vector3.one, wall.transform.localScale);
    }

    [Fact]
    public void FxBall_takes_its_colour_and_lives_its_lifetime()
    {
        var fx = Host.FxBall();
        // Init sets child 0's particle start colour; the effect then lives between 0.9 and 1.1 s.
        fx.Init(new Color(1, 0, 0));
        Assert.Equal(new Color(1, 0, 0), fx.transform.GetChild(0).GetComponent<ParticleSystem>().main.startColor);
        Host.Run(0.9f);
        Assert.True(fx != null);
        Host.Run(0.2f);
        Assert.True(fx == null);
        // Without Init the effect is gone after one frame.
        var bare = Host.FxBall();
        Host.Run(1 / 60f);
        Assert.True(bare == null);
    }

    [Fact]
    public void SoftShadow_draws_nine_quarter_alpha_copies_under_the_text()
    {
        var label = Host.Label("a");
        label.gameObject.AddComponent<SoftShadow>();
        // One glyph gives 6 vertices, so 60 means nine shadow copies plus the original.
        var verts = Engine.Draw(label);
        Assert.Equal(60, verts.Count);
        // First-vertex offsets of each copy: all nine cells of x 0..2 by y -2..0 in drawing order,
        // then the original at (0, 0), drawn last.
        var offsets = new[] { (1, -1), (0, -2), (0, -1), (0, 0), (1, -2), (1, 0), (2, -2), (2, -1), (2, 0), (0, 0) };
        Assert.Equal(offsets, Enumerable.Range(0, 10).Select(k => ((int)verts[k * 6].position.x, (int)verts[k * 6].position.y)));
        // Vertex 53 ends the last shadow copy, coloured (0, 0, 0, 0.125); vertex 54 starts the
        // white original.
        Assert.Equal(new Color(0, 0, 0, 0.125f), verts[53].color);
        Assert.Equal(Color.white, verts[54].color);
        // With the default shader every uv1.x is 1; with Fancy Text the 54 shadow vertices get 0
        // and the original 6 keep 1.
        Assert.All(verts, v => Assert.Equal(1f, v.uv1.x));
        label.material.shader = Shader.Find("Text Effects/Fancy Text");
        Assert.Equal(Enumerable.Repeat(0f, 54).Concat(Enumerable.Repeat(1f, 6)), Engine.Draw(label).Select(v => v.uv1.x));
    }

    [Fact]
    public void ToJOutline_draws_four_diagonal_copies_under_the_original()
    {
        var label = Host.Label("a");
        label.gameObject.AddComponent<ToJOutline>().effectColor = Color.gray;
        // Four copies at (1, -1), (1, 1), (-1, -1), (-1, 1) come first, then the original.
        var verts = Engine.Draw(label);
        var offsets = new[] { (1, -1), (1, 1), (-1, -1), (-1, 1), (0, 0) };
        Assert.Equal(offsets, Enumerable.Range(0, 5).Select(k => ((int)verts[k * 6].position.x, (int)verts[k * 6].position.y)));
        // Vertex 23 ends the last copy in the effect colour, and 24 starts the original in white.
        Assert.Equal((Color.gray, Color.white), (verts[23].color, verts[24].color));
        // With Fancy Text the 24 outline vertices get uv1.x 0 and the original 6 keep 1.
        label.material.shader = Shader.Find("Text Effects/Fancy Text");
        Assert.Equal(Enumerable.Repeat(0f, 24).Concat(Enumerable.Repeat(1f, 6)), Engine.Draw(label).Select(v => v.uv1.x));
    }

    [Fact]
    public void ToJOutline_on_an_image_keeps_uv1()
    {
        var image = new GameObject("image").AddComponent<Image>();
        image.material.shader = Shader.Find("Text Effects/Fancy Text");
        image.gameObject.AddComponent<ToJOutline>();
        // The image gives 30 vertices, four copies plus the original at 6 each, and with Fancy
        // Text every uv1.x stays 1, unlike on text.
        var verts = Engine.Draw(image);
        Assert.Equal(30, verts.Count);
        Assert.All(verts, v => Assert.Equal(1f, v.uv1.x));
    }
}
