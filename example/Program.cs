// The start: plays Unity's and the Android activity's part for the game's scripts (the scene's
// objects, the frames and the activity's messages) and prints one line for each job.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Drives the game's scripts through the engine's objects in a fixed order, one section per script:
// each section creates objects, sends messages or runs frames through Host.Run, then prints what
// changed. Engine state such as time, PlayerPrefs and static fields carries from one section to
// the next, so later sections depend on earlier ones. One example is the ad channel, which stays
// as the last GetChannel set it. Answers in Engine.ActivityAnswers must be in place before the
// call that reads them, which is why ContactUsControl is set first.
Engine.ActivityAnswers["ContactUsControl"] = true;
var ads = new GameObject("AdManager");
var adManager = ads.AddComponent<AdManager>();
var androidInterface = new GameObject("AndroidInterface").AddComponent<AndroidInterface>();
// AddComponent on an active object runs Awake and OnEnable at once, so Run(0), which runs no
// frame, collects just the calls both objects made while waking.
string wake = Host.Run(0);

new GameObject("App").AddComponent<App>();
// 0.1 s is 6 frames, and Start runs on the first of them.
Host.Run(0.1f);
Console.WriteLine($"App: sleepTimeout {Screen.sleepTimeout} (NeverSleep {SleepTimeout.NeverSleep}), targetFrameRate {Application.targetFrameRate}");

// The channel goes over as text to every component on the AdManager object, as the activity's
// UnitySendMessage would send it.
ads.SendMessage("GetChannel", "6");
// Interpolation holes are evaluated left to right, so the three Runs advance 192, 1848 and 18
// frames in turn, reaching 3.2, 34.0 and 34.3 s after the channel change.
string banner = $"Mi: by 3.2 s {Host.Run(3.2f)}, 30.8 s on {Host.Run(30.8f)}, 31.1 s on {Host.Run(0.3f)}";
ads.SendMessage("GetChannel", "4");
banner += $"; Meta: by 3.0 s {Host.Run(3f)}, by 3.2 s {Host.Run(0.2f)}, 15 s on {Host.Run(15f)}";
ads.SendMessage("OnBannerPlayed");
banner += $", 30 s after OnBannerPlayed {Host.Run(30f)}";
// Each close waits 59.8 s and then 0.4 s more (3588 and 24 frames), so the two readings fall
// either side of the 60 s mark.
for (int close = 1; close <= 5; close++)
{
    ads.SendMessage("OnBannerClosed");
    banner += $"; close {close}: 59.8 s on {Host.Run(59.8f)}, 60.2 s on {Host.Run(0.4f)}";
}
// Engine.Message invokes with DoNotWrapExceptions, so a failure inside GetChannel arrives here as
// FormatException and not as TargetInvocationException.
try
{
    ads.SendMessage("GetChannel", "meta");
}
catch (FormatException)
{
    banner += $"; GetChannel(\"meta\"): FormatException, {Host.Run(4f)}";
}
Console.WriteLine("Banner loop, " + banner);

bool rewarded = false;
adManager.PlayRewardVideo(() => rewarded = true);
string reward = Host.Run(0);
ads.SendMessage("OnRewardVideoPlayed");
ads.SendMessage("GetChannel", "1");
// string.Join enumerates the Select lazily, so each PlayRewardVideo is followed by its own Run(0),
// and each piece holds only that one call's record.
string oppo = string.Join(" | ", Enumerable.Range(0, 3).Select(_ => { adManager.PlayRewardVideo(); return Host.Run(0); }));
ads.SendMessage("GetChannel", "2");
adManager.PlayRewardVideo();
Console.WriteLine($"Reward video: {reward}, callback ran {rewarded}; PlayRewardVideo() three times on Oppo: {oppo}; on Vivo: {Host.Run(0)}");

var native = new List<ChannelType>();
var fullScreen = new List<ChannelType>();
// Each channel is sent as its integer value in text, the same form as the numbers sent above.
foreach (var channel in Enum.GetValues<ChannelType>())
{
    ads.SendMessage("GetChannel", ((int)channel).ToString());
    adManager.PlayNative();
    // "none" means no activity call was recorded, so only channels where something reached the
    // activity are listed.
    if (Host.Run(0) != "none")
        native.Add(channel);
    adManager.PlayFullScreenVideo();
    if (Host.Run(0) != "none")
        fullScreen.Add(channel);
}
adManager.MoreGames();
Console.WriteLine($"PlayNative1 on {string.Join(", ", native)}; PlayFullScreenVideo on {string.Join(", ", fullScreen)}; MoreGames: {Host.Run(0)}");

Console.WriteLine($"Back key, Escape: {Host.Run(1 / 60f, KeyCode.Escape)}; Backspace: {Host.Run(1 / 60f, KeyCode.Backspace)}");

var played = new List<string>();
androidInterface.GameStart();
androidInterface.GameFinish();
// Two PlayAd calls come before a single OnAdPlayed, and played records which callback that message
// reached.
androidInterface.PlayAd(() => played.Add("first"));
androidInterface.PlayAd(() => played.Add("second"));
androidInterface.gameObject.SendMessage("OnAdPlayed");
Console.WriteLine($"AndroidInterface: on wake {wake}, contactUsControl {AndroidInterface.contactUsControl}; {Host.Run(0)}; OnAdPlayed ran the {string.Join(", ", played)} callback");

var panel = Host.AdPanel();
// GetChild follows creation order, so this is the fourth slot, index 3.
var slot = panel.transform.Find("grid").GetChild(3);
panel.gameObject.SendMessage("UpdatePlayCount", "3");
// The same count is sent twice, to show whether a repeat changes it.
panel.gameObject.SendMessage("UpdatePlayCount", "3");
Host.Click(slot, "button");
var on = slot.Find("button/bg").GetComponent<Image>().color;
Host.Click(slot, "button");
// onEndEdit is invoked directly and not through Engine.Message, so an exception here would stop
// the program; reaching the print shows that the empty string was taken.
panel.transform.Find("grid").GetChild(4).Find("input").GetComponent<InputField>().onEndEdit.Invoke("");
Console.WriteLine($"AdOffline: slot 3 count {slot.Find("count").GetComponent<Text>().text}; bg clicked once {on}, twice {slot.Find("button/bg").GetComponent<Image>().color}; an empty timer is taken without error");

var dialog = Host.Dialog();
var detail = dialog.transform.Find("Detail").gameObject;
Host.Click(dialog, "DetailButton");
bool opened = detail.activeSelf;
Host.Click(dialog, "Detail/Cancel");
Host.Click(dialog, "DisagreeButton");
Host.Click(dialog, "AgreeButton");
// LoadScene and Destroy only queue objects. This frame removes them at its end, and after that
// dialog == null holds, because Object's == treats a destroyed object as null.
Host.Run(1 / 60f);
Console.WriteLine($"Consent: Detail opened {opened}, after Cancel {detail.activeSelf}; Agree: firstgame {PlayerPrefs.GetInt("firstgame")}, dialog gone {dialog == null}, scene \"{SceneManager.GetActiveScene().name}\"");

var timed = new GameObject("timed");
// The object stays inactive while the component is added, so Awake waits for SetActive(true) and
// by then already sees delayTime 2.
timed.SetActive(false);
timed.AddComponent<AutoDestroy>().delayTime = 2;
timed.SetActive(true);
// 1.9 s is 114 frames, and the next 0.2 s adds 12, for 126 frames or 2.1 s.
Host.Run(1.9f);
bool lived = timed != null;
Host.Run(0.2f);
Console.WriteLine($"AutoDestroy, delayTime 2: alive at 1.9 s {lived}, at 2.1 s {timed != null}");

var spinner = new GameObject("spinner").AddComponent<CFX2_AutoRotate>();
Host.Run(1f);
Console.WriteLine($"CFX2_AutoRotate after 1 s: {spinner.transform.eulerAngles}");

var burst = Host.Effect("burst");
burst.gameObject.AddComponent<CFX_AutoDestructShuriken>();
// Only the parent's system is stopped, so the child "sparks" keeps IsAlive(true) true.
burst.Stop();
Host.Run(1f);
bool childKept = burst != null;
burst.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
Host.Run(0.5f);
var pooled = Host.Effect("pooled");
pooled.gameObject.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
// GetComponentsInChildren includes the object's own system, so the parent and the child both stop.
foreach (var system in pooled.GetComponentsInChildren<ParticleSystem>())
    system.Stop();
Host.Run(0.6f);
bool deactivated = !pooled.gameObject.activeSelf;
// Reactivating runs OnEnable again but not Awake, because the behaviour is already awake; the
// systems stay stopped.
pooled.gameObject.SetActive(true);
Host.Run(0.6f);
Console.WriteLine($"CFX_AutoDestructShuriken: kept while its child plays {childKept}, gone 0.5 s after all stop {burst == null}; OnlyDeactivate: deactivated {deactivated}, again after enabling {!pooled.gameObject.activeSelf}");

var container = new GameObject("container").AddComponent<CFX_AutodestructWhenNoChildren>();
var last = Host.Child(container.transform, "last");
Host.Run(1f);
bool stayed = container != null;
// Destroy only queues the child, which leaves the hierarchy at the end of the next frame, so two
// frames run to let a later frame see it gone.
UnityEngine.Object.Destroy(last);
Host.Run(2 / 60f);
Console.WriteLine($"CFX_AutodestructWhenNoChildren: stays with a child {stayed}, gone after its last child {container == null}");

Console.WriteLine($"CFX_Demo_RandomDir: eulerAngles {new GameObject("random").AddComponent<CFX_Demo_RandomDir>().transform.eulerAngles}");

var orbit = new GameObject("camera").AddComponent<CFX_Demo_RotateCamera>();
orbit.rotationCenter = new GameObject("center").transform;
// The centre sits at the origin, 10 units away, so the position after 3 s (180 frames) shows the
// angle that was turned.
orbit.transform.position = new Vector3(10, 0, 0);
Host.Run(3f);
var quarter = orbit.transform.position;
// rotating is static, so clearing it affects every instance.
CFX_Demo_RotateCamera.rotating = false;
Host.Run(1f);
Console.WriteLine($"CFX_Demo_RotateCamera: from (10, 0, 0) about the origin, after 3 s {quarter}; stopped, 1 s on {orbit.transform.position}");

var systems = Host.Effect("fixed").GetComponentsInChildren<ParticleSystem>();
foreach (var system in systems)
    system.Stop();
// Tree lists each transform before its children, so systems[0] is the parent. AddComponent runs
// OnEnable now, and muted therefore reads the state before any frame.
systems[0].gameObject.AddComponent<CFX_ShurikenThreadFix>();
bool muted = systems.All(system => !system.enableEmission);
Host.Run(1 / 60f);
Console.WriteLine($"CFX_ShurikenThreadFix: emission off on enable {muted}; a frame on, emitting {systems.All(system => system.enableEmission)}, playing {systems.All(system => system.IsAlive(false))}");

var destroyer = Host.Destroyer();
var ball = Host.Ball("Ball");
var wall = Host.Ball("Wall");
// No physics runs, so the trigger is delivered with SendMessage. The wall, tagged "Wall", gets the
// same message for comparison.
destroyer.gameObject.SendMessage("OnTriggerEnter2D", ball);
destroyer.gameObject.SendMessage("OnTriggerEnter2D", wall);
Host.Run(1 / 60f);
string first = $"scale {ball.transform.localScale}, position {ball.transform.position}";
// Counting the first frame, 43 frames have now run, and the next Run makes 44.
Host.Run(42 / 60f);
bool before = ball != null;
Host.Run(1 / 60f);
Console.WriteLine($"Destroyer: the ball's collider on {ball.enabled}; a frame on, {first}; alive after 43 frames {before}, after 44 {ball != null}; the wall left alone: collider on {wall.enabled}, scale {wall.transform.localScale}");

var fx = Host.FxBall();
// Init runs before any frame, and its colour is read from the child system's main.startColor.
fx.Init(new Color(1, 0, 0));
var fxColor = fx.transform.GetChild(0).GetComponent<ParticleSystem>().main.startColor;
// 0.9 s is 54 frames, and 0.2 s more makes 66, either side of lifeTime 1.
Host.Run(0.9f);
bool fxLived = fx != null;
Host.Run(0.2f);
var bare = Host.FxBall();
Host.Run(1 / 60f);
Console.WriteLine($"FxBall: Init gives {fxColor}; lifeTime 1: alive at 0.9 s {fxLived}, at 1.1 s {fx != null}; without Init, gone on its first frame {bare == null}");

// "Hi all" has 5 non-whitespace characters, so Draw builds 6 × 5 = 30 vertices, and soft[k * 30]
// is the first vertex of each block.
var label = Host.Label("Hi all");
label.gameObject.AddComponent<SoftShadow>();
var soft = Engine.Draw(label);
// Draw gives every vertex a uv1 of (1, 1), so a uv1.x of 0 can only come from the effect.
label.material.shader = Shader.Find("Text Effects/Fancy Text");
Console.WriteLine($"SoftShadow on \"Hi all\" (30 vertices): {soft.Count}, offsets {string.Join(" ", Enumerable.Range(0, 10).Select(k => soft[k * 30].position))}, shadow {soft[0].color}; Fancy Text: uv1 zeroed on {Engine.Draw(label).Count(v => v.uv1.x == 0)}");

// "ab" gives 6 × 2 = 12 vertices per block.
var outlined = Host.Label("ab");
outlined.gameObject.AddComponent<ToJOutline>();
var outline = Engine.Draw(outlined);
outlined.material.shader = Shader.Find("Text Effects/Fancy Text");
var image = new GameObject("image").AddComponent<Image>();
// The Image draws one quad of 6 vertices. It shares outlined's material, and with it the Fancy
// Text shader.
image.material = outlined.material;
image.gameObject.AddComponent<ToJOutline>();
Console.WriteLine($"ToJOutline on \"ab\" (12 vertices): {outline.Count}, offsets {string.Join(" ", Enumerable.Range(0, 5).Select(k => outline[k * 12].position))}; Fancy Text: uv1 zeroed on {Engine.Draw(outlined).Count(v => v.uv1.x == 0)}; on an Image: {Engine.Draw(image).Count(v => v.uv1.x == 0)} of 30");

/// <summary>
/// The host: the scene's objects as Unity loads them, and its frames at 60 a second.
/// </summary>
public static class Host
{
    /// <summary>
    /// Runs frames for that long, the keys down in the first, and takes the activity's calls from
    /// its record.
    /// </summary>
    public static string Run(float seconds, params KeyCode[] keysDown)
    {
        // The frame count is seconds × 60, rounded: 3.2 s gives 192 frames and 1/60f gives 1,
        // while Run(0) runs none and only drains the record.
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
            Engine.Frame(1 / 60f, frame == 0 ? keysDown : new KeyCode[0]);
        string calls = Engine.ActivityCalls.Count == 0 ? "none" : string.Join(", ", Engine.ActivityCalls);
        // Clearing the record after reading it keeps each result to the calls made since the
        // previous Run.
        Engine.ActivityCalls.Clear();
        return calls;
    }

    /// <summary>
    /// Find returns null for a wrong path, and the GetComponent call then throws
    /// NullReferenceException.
    /// </summary>
    public static void Click(Component root, string path) => root.transform.Find(path).GetComponent<Button>().onClick.Invoke();

    public static GameObject Child(Transform parent, string name)
    {
        var child = new GameObject(name);
        // SetParent appends the child to its parent's list, so GetChild order matches creation
        // order.
        child.transform.SetParent(parent);
        return child;
    }

    /// <summary>
    /// AdOffline's panel: nine slots under "grid".
    /// </summary>
    public static AdOffline AdPanel()
    {
        var panel = new GameObject("AdOffline");
        var grid = Child(panel.transform, "grid").transform;
        for (int i = 0; i < 9; i++)
        {
            var slot = Child(grid, "slot" + i).transform;
            Child(slot, "count").AddComponent<Text>();
            var button = Child(slot, "button");
            button.AddComponent<Button>();
            Child(button.transform, "bg").AddComponent<Image>();
            Child(slot, "input").AddComponent<InputField>();
        }
        // AdOffline is added last, so its Awake finds the whole grid already built.
        return panel.AddComponent<AdOffline>();
    }

    public static AgreementUIManager Dialog()
    {
        var dialog = new GameObject("AgreementUI");
        foreach (var name in new[] { "DisagreeButton", "AgreeButton", "DetailButton" })
            Child(dialog.transform, name).AddComponent<Button>();
        var detail = Child(dialog.transform, "Detail");
        Child(detail.transform, "Cancel").AddComponent<Button>();
        // Detail starts hidden, so opening it shows up in its activeSelf.
        detail.SetActive(false);
        return dialog.AddComponent<AgreementUIManager>();
    }

    /// <summary>
    /// A particle system with another below it.
    /// </summary>
    public static ParticleSystem Effect(string name)
    {
        var effect = new GameObject(name);
        Child(effect.transform, "sparks").AddComponent<ParticleSystem>();
        // The child's system is created first, but the system returned is the parent's.
        return effect.AddComponent<ParticleSystem>();
    }

    public static Destroyer Destroyer()
    {
        var destroyer = new GameObject("Destroyer").AddComponent<Destroyer>();
        destroyer.transform.position = new Vector3(0, -10, 0);
        return destroyer;
    }

    public static Collider2D Ball(string tag)
    {
        var ball = new GameObject(tag.ToLower());
        ball.tag = tag;
        ball.AddComponent<Ball>();
        // The collider returned is the one that OnTriggerEnter2D receives.
        return ball.AddComponent<Collider2D>();
    }

    public static FxBall FxBall()
    {
        var fx = new GameObject("fx");
        Child(fx.transform, "particles").AddComponent<ParticleSystem>();
        var fxBall = fx.AddComponent<FxBall>();
        // lifeTime is set after AddComponent has run Awake and OnEnable, so only Start and later
        // calls see the value 1.
        fxBall.lifeTime = 1;
        return fxBall;
    }

    public static Text Label(string text)
    {
        var label = new GameObject("label").AddComponent<Text>();
        label.text = text;
        return label;
    }
}
