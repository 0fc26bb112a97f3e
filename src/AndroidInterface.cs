/*
 * Another bridge to the Android activity that forwards game start, finish, quit and rewarded-ad
 * requests as Java calls. Awake fetches the activity and then at once reads ContactUsControl into
 * a static flag that any code can check. PlayAd stores a callback that OnAdPlayed runs; LoadAd,
 * PlayBanner and PlayNative have empty bodies.
 */
using System;
using UnityEngine;

public class AndroidInterface : SingletonMonoBehaviour<AndroidInterface>
{
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;

    Action onAdPlayed;
    /// <summary>
    /// Set in Awake from the activity's boolean answer.
    /// </summary>
    public static bool contactUsControl;

    protected override void Awake()
    {
        base.Awake();
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        DontDestroyOnLoad(this.gameObject);

        // Needs jo, so it must come after the activity is fetched.
        ContactUsControl();

        LoadAd();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }
    }

    public void LoadAd()
    {
    }

    public void GameStart()
    {
        jo.Call("GameStart");
    }
    
    public void GameFinish()
    {
        jo.Call("GameFinish");
    }

    public void Quit()
    {
        jo.Call("Quit");
    }

    public void PlayBanner()
    {

    }

    public void PlayNative()
    {

    }

    public void PlayAd(Action onAdPlayed)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayAd");
    }

    public void OnAdPlayed()
    {
        onAdPlayed();
    } 

    public void ContactUsControl()
    {
        contactUsControl = jo.Call<bool>("ContactUsControl");
    }
}
