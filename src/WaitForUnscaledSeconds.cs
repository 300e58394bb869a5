/*
 * Coroutine wait that uses real time, so Time.timeScale does not stretch it.
 */
using UnityEngine;

public class WaitForUnscaledSeconds : CustomYieldInstruction
{
    private float m_waitTime;

    public WaitForUnscaledSeconds(float seconds)
    {
        // The deadline is fixed at construction: made at 10s for 2 seconds, it waits until 12s.
        m_waitTime = Time.realtimeSinceStartup + seconds;
    }

    public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_waitTime; } }
}
