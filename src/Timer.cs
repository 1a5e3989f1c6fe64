/*
 * Unity component that calls a float callback repeatedly, plus static helpers that turn second
 * counts into clock text. Create adds and sets up the component on a GameObject, and StartTimer
 * must then be called, because Update does nothing until the running flag is set. Each tick passes
 * the callback the seconds since the previous tick, or since StartTimer for the first tick.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public delegate void TimeTickDel(float time);

    private TimeTickDel tickDel_;
    private float delay_;
    private float interval_ = 1f;
    private float lastTime_;
    private float nextTime_;
    private bool isRunning_;

    public static Timer Create(GameObject go, TimeTickDel tickDel, float delay = 0f, float interval = 1f)
    {
        Timer timer = go.AddComponent<Timer>();
        timer.tickDel_ = tickDel;
        timer.delay_ = delay;
        timer.interval_ = interval;
        return timer;
    }

    public void StartTimer()
    {
        isRunning_ = true;
        SetTime();
        // The first tick comes delay_ seconds after start, and later ticks come interval_ apart,
        // checked once per frame.
        nextTime_ = Time.time + delay_;
    }

    public void StartTimer(GameObject go, TimeTickDel tickDel)
    {
        tickDel_ = tickDel;
        StartTimer();
    }

    public void StopTimer()
    {
        isRunning_ = false;
    }

    public void SetTime()
    {
        lastTime_ = Time.time;
    }

    void Update()
    {
        if (!isRunning_ || tickDel_ == null || Time.time < nextTime_)
        {
            return;
        }
        float now = Time.time;
        // Timing is frame-based, so elapsed can be a little more than interval_; for the first
        // tick it is about delay_.
        float elapsed = now - lastTime_;
        lastTime_ = now;
        nextTime_ = now + interval_;
        tickDel_(elapsed);
    }

    public static string GetFormatTime(long seconds, bool showDay = true)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        long hour = seconds / 3600;
        if (showDay)
        {
            long day = hour / 24;
            hour %= 24;
            if (day > 0)
            {
                // For example, 90061 seconds is 25 hours, which gives day 1, hour 1, minute 1 and
                // second 1, so "1:01:01:01".
                return string.Format("{0}:{1:D2}:{2:D2}:{3:D2}", day, hour, seconds % 3600 / 60, seconds % 60);
            }
        }
        // Without days, hours do not wrap at 24: 90061 gives "25:01:01". With showDay on, counts
        // under a day also arrive here.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, seconds % 3600 / 60, seconds % 60);
    }

    public static string GetFormatMinus(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        // Minutes do not wrap into hours: 3725 gives "62:05".
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }
}
