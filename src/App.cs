/*
 * Keeps the device screen from dimming and asks for 60 frames per second once at Start; the other
 * Unity callbacks here do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class App : SingletonMonoBehaviour<App>
{
    public void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
    }
    public void Update()
    {

    }

    public void FixedUpdate()
    {

    }

    public void LateUpdate()
    {

    }

    public void OnApplicationPause(Boolean isPause)
    {
    }

    public void OnApplicationQuit()
    {
    }
}
