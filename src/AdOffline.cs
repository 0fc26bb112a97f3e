/*
 * Runs a debug panel of nine ad slots, each showing a play count, an on/off button and a timer
 * field. Awake binds each slot's widgets from the children of "grid" and routes button clicks and
 * timer edits to AutoClickSwitch and AutoClickTimerEdit. Those two set the shared loop flags and
 * remaining times for the Rewarded and Splash slots, which Update then counts down each frame.
 * Other slots only keep their switch and timer values. UpdatePlayCount is the public entry that
 * raises a slot's shown count.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdOffline : SingletonMonoBehaviour<AdOffline>
{
    private Text[] adShowCounts = new Text[9];
    private Button[] adAutoClickButtons = new Button[9];
    private Image[] adAutoClickButtonBgs = new Image[9];
    private InputField[] adAutoClickTimers = new InputField[9];

    /// <summary>
    /// Per-slot state, indexed by slot number like the widget arrays above.
    /// </summary>
    private int[] adPlayCountList = new int[9];
    private bool[] adAutoClickSwitchList = new bool[9];
    private int[] adAutoClickTimerList = new int[9];

    /// <summary>
    /// Each loop pairs a running flag with the seconds left in the current cycle.
    /// </summary>
    private bool loopReward = false;
    private float rewardStartTime = 0;
    private bool loopSplash = false;
    private float splashStartTime = 0;

    protected override void Awake()
    {
        // Child i of "grid" becomes slot i and needs "count", "button", "button/bg" and "input"
        // children.
        Transform grid = transform.Find("grid");
        for (int i = 0; i < grid.childCount; i++)
        {
            adShowCounts[i] = grid.GetChild(i).Find("count").GetComponent<Text>();
            adAutoClickButtons[i] = grid.GetChild(i).Find("button").GetComponent<Button>();

            // The loop variable is shared across iterations, so each listener captures its own
            // copy; without it every listener would see the final value of i.
            int temp = i;
            adAutoClickButtons[i].onClick.AddListener(() =>
            {
                AutoClickSwitch(temp);
            });

            adAutoClickButtonBgs[i] = grid.GetChild(i).Find("button/bg").GetComponent<Image>();
            adAutoClickTimers[i] = grid.GetChild(i).Find("input").GetComponent<InputField>();

            adAutoClickTimers[i].onEndEdit.AddListener((string timer) =>
            {
                // An empty field counts as a timer of 0; other text must parse as an integer.
                AutoClickTimerEdit(temp, string.IsNullOrEmpty(timer) ? 0 : int.Parse(timer));
            });
        }

        // Keeps the panel and its counts alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    private void Update()
    {
        // Counts down only while the loop is on and time remains. With a timer of 5, the value
        // falls from 5 each frame, and at 0 or below it reloads to 5 for the next cycle.
        if (loopReward && rewardStartTime > 0)
        {
            rewardStartTime -= Time.deltaTime;
            if (rewardStartTime <= 0)
            {
                // Reloads from the Rewarded slot's timer so the countdown repeats. If that timer is
                // 0, the value stays 0 and the countdown halts.
                rewardStartTime = adAutoClickTimerList[(int)AdController.AdBannerID.Rewarded];
            }
        }

        // Same countdown and reload as above, for the Splash slot.
        if (loopSplash && splashStartTime > 0)
        {
            splashStartTime -= Time.deltaTime;
            if (splashStartTime <= 0)
            {
                splashStartTime = adAutoClickTimerList[(int)AdController.AdBannerID.Splash];
            }
        }
    }

    /// <summary>
    /// Flips the slot's switch and tints its button white for on and gray for off. Switching on
    /// starts a loop only when the slot's timer is positive; with a timer of 0 the button shows on
    /// but nothing runs until a positive timer is entered. Switching off stops the loop without
    /// clearing its remaining time.
    /// </summary>
    private void AutoClickSwitch(int index)
    {
        adAutoClickSwitchList[index] = !adAutoClickSwitchList[index];
        adAutoClickButtonBgs[index].color = adAutoClickSwitchList[index] ? Color.white : Color.gray;

        switch ((AdController.AdBannerID)index)
        {
            case AdController.AdBannerID.Rewarded:
                {
                    if (!adAutoClickSwitchList[index])
                    {
                        loopReward = false;
                        break;
                    }

                    if (adAutoClickSwitchList[index] && adAutoClickTimerList[index] > 0)
                    {
                        loopReward = true;
                        rewardStartTime = adAutoClickTimerList[index];
                    }
                }
                break;
            case AdController.AdBannerID.Splash:
                {
                    if (!adAutoClickSwitchList[index])
                    {
                        loopSplash = false;
                        break;
                    }
                    if (adAutoClickSwitchList[index] && adAutoClickTimerList[index] > 0)
                    {
                        loopSplash = true;
                        splashStartTime = adAutoClickTimerList[index];
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the new timer. A value of 0 or less stops the loop. A positive value restarts the
    /// countdown from the full timer, but only while the switch is on.
    /// </summary>
    private void AutoClickTimerEdit(int index, int timer)
    {
        adAutoClickTimerList[index] = timer;

        switch ((AdController.AdBannerID)index)
        {
            case AdController.AdBannerID.Rewarded:
                {
                    if (adAutoClickTimerList[index] <= 0)
                    {
                        loopReward = false;
                        break;
                    }

                    if (adAutoClickSwitchList[index] && adAutoClickTimerList[index] > 0)
                    {
                        loopReward = true;
                        rewardStartTime = adAutoClickTimerList[index];
                    }
                }
                break;
            case AdController.AdBannerID.Splash:
                {
                    if (adAutoClickTimerList[index] <= 0)
                    {
                        loopSplash = false;
                        break;
                    }
                    if (adAutoClickSwitchList[index] && adAutoClickTimerList[index] > 0)
                    {
                        loopSplash = true;
                        splashStartTime = adAutoClickTimerList[index];
                    }
                }
                break;
            default:
                break;
        }
    }

    public void UpdatePlayCount(string slot)
    {
        // slot is the slot index as text, from 0 to 8.
        int playStyle = int.Parse(slot);
        // Raises the stored count first, then shows the new total.
        adPlayCountList[playStyle]++;
        adShowCounts[playStyle].text = adPlayCountList[playStyle].ToString();
    }
}
