/*
 * Connects Unity to the Android activity: each ad, quit or more-games request becomes a Java call
 * on the current activity, and callback methods such as OnBannerPlayed and OnRewardVideoPlayed
 * update local state. GetChannel sets the channel and starts InitAd, which shows the first banner
 * and starts a timer that Update uses to retry the banner. The channel decides which ad kinds are
 * requested at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
    public ChannelType CurrentChannel = ChannelType.ChannelType_Nothing;

    private AndroidJavaClass jc;
    /// <summary>
    /// The current Unity activity, fetched once in Awake; every ad call is invoked on it.
    /// </summary>
    private AndroidJavaObject jo;

    /// <summary>
    /// Callback stored by PlayRewardVideo(Action) and run by OnRewardVideoPlayed.
    /// </summary>
    Action onAdPlayed;
    /// <summary>
    /// Seconds between banner retries: InitAd sets 31 for Mi or 15 otherwise, and a Meta close sets
    /// 60.
    /// </summary>
    private float switchBannerTime = 15f;

    private bool switchBannerStart = false;
    private float switchBannerTimer;

    private bool bannerIsOpened;

    /// <summary>
    /// Counts banner closes on the Meta channel; once it reaches 5, PlayBanner stops requesting
    /// banners.
    /// </summary>
    private int bannerCloseTimes;

    /// <summary>
    /// Counts calls to the parameterless PlayRewardVideo on Oppo, wrapping back to 0 at 3.
    /// </summary>
    private int rewardVideoPlayTimes = 0;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Back key or Escape quits through the activity.
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }

        if (switchBannerStart)
        {
            // For example, with a 15 s interval and the timer set at 100 s, the retry fires on the
            // first frame at or after 115 s.
            if(Time.time -  switchBannerTimer >= switchBannerTime)
            {
                switchBannerTimer = Time.time;
                PlayBanner();
            }
        }
    }

    /// <summary>
    /// Waits 3.1 s in total before the first banner, then starts the retry timer.
    /// </summary>
    public IEnumerator InitAd()
    {
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(3f);

        PlayBanner();

        switchBannerStart = true;
        switchBannerTimer = Time.time;
        switchBannerTime = CurrentChannel == ChannelType.ChannelType_Mi ? 31f : 15f;
    }

    public void GetChannel(string channel)
    {
        // The text must be the enum's integer value, for example "6" gives ChannelType_Mi;
        // non-numeric text makes int.Parse throw.
        CurrentChannel = (ChannelType)int.Parse(channel);
        StartCoroutine(InitAd());
    }

    public void Quit()
    {
        jo.Call("Quit");
    }

    public void PlayBanner()
    {
        if(!bannerIsOpened && bannerCloseTimes < 5)
        jo.Call("PlayBanner");
    }

    public void OnBannerPlayed()
    {
        // While a banner is showing, retries stop until OnBannerClosed restarts them.
        switchBannerStart = false;
        bannerIsOpened = true;
    }

    public void OnBannerClosed()
    {
        bannerIsOpened = false;
        // On Meta, each close is counted and the next retry waits 60 s; other channels resume with
        // the current interval.
        if(CurrentChannel == ChannelType.ChannelType_Meta)
        {
            bannerCloseTimes++;

            switchBannerStart = true;
            switchBannerTimer = Time.time;
            switchBannerTime = 60f;
        }
        else
        {
            switchBannerStart = true;
            switchBannerTimer = Time.time;
            bannerIsOpened = false;
        }
    }

    public void PlayNative()
    {
        // Native ads are requested only on these four channels.
        if (CurrentChannel == ChannelType.ChannelType_Oppo || CurrentChannel == ChannelType.ChannelType_Vivo || CurrentChannel == ChannelType.ChannelType_HuaWei || CurrentChannel == ChannelType.ChannelType_Mi)
        jo.Call("PlayNative1");
    }

    public void PlayRewardVideo(Action onAdPlayed)
    {
        this.onAdPlayed = onAdPlayed;      
        // The true argument marks a request that carries the stored callback.
        jo.Call("PlayRewardVideo", true);
    }

    public void PlayRewardVideo()
    {
        Debug.Log(1);
        // Only on Oppo, every third call requests a video with false and clears the callback;
        // calls 1 and 2 only count.
        if (CurrentChannel == ChannelType.ChannelType_Oppo)
        {
            rewardVideoPlayTimes++;
            if(rewardVideoPlayTimes == 3)
            {
                rewardVideoPlayTimes = 0;

                onAdPlayed = null;
                jo.Call("PlayRewardVideo", false);
            }
        }
    }

    public void OnRewardVideoPlayed()
    {
        // Runs the callback most recently stored by PlayRewardVideo(Action).
        onAdPlayed();   
    }

    public void PlayFullScreenVideo()
    {
        // Full-screen videos are requested only on Meta and Pangle.
        if (CurrentChannel == ChannelType.ChannelType_Meta || CurrentChannel == ChannelType.ChannelType_Pangle)
            jo.Call("PlayFullScreenVideo");
    }

    public void MoreGames()
    {
        jo.Call("MoreGames");
    }
}

public enum ChannelType
{
    ChannelType_Nothing,
    ChannelType_Oppo,
    ChannelType_Vivo,
    ChannelType_HuaWei,
    ChannelType_Meta,
    ChannelType_Pangle,
    ChannelType_Mi,
    ChannelType_Kwai,
    ChannelType_Nubia,
    ChannelType_Count
}
