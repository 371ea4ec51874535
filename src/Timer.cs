/*
 * Countdown advanced only by its owner calling step, which adds Time.deltaTime. It runs while age
 * is below duration. isEndedOnce reports the end a single time by clearing m_started, while
 * isEnded keeps reporting it.
 */
using UnityEngine;

public class Timer
{
    public float m_duration;
    public float m_age;
    public bool m_started;

    public Timer()
    {
    }

    public void start(float duration)
    {
        m_duration = duration;
        m_age = 0;
        m_started = true;
    }

    public void step()
    {
        m_age += Time.deltaTime;
    }

    public bool isRunning()
    {
        return m_started && m_age < m_duration;
    }

    public bool isEnded()
    {
        return m_started && m_age >= m_duration;
    }

    public bool isEndedOnce()
    {
        bool result = m_started && m_age >= m_duration;
        if(result) {
            m_started = false;
        }
        return result;
    }

    public void stop()
    {
        m_started = false;
    }

    public float getPercentage()
    {
        // The result is clamped to 0 to 1, so overshoot from the last frame step never exceeds
        // full.
        return Mathf.Clamp01(m_age/m_duration);
    }
}
