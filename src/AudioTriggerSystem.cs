/// <summary>
/// AudioTrigger with a play state, a muted start, an immediate stop and a delayed stop.
/// </summary>
public class AudioTriggerSystem : AudioTrigger
{
    public bool IsPlaying
    {
        get { return targetSource != null && targetSource.isPlaying; }
    }

    /// <summary>
    /// Starts playback at volume zero without a fade-in, so a later fade can raise it.
    /// </summary>
    public void PlayMute()
    {
        if (targetSource == null)
        {
            return;
        }
        Play();
        // Drops the fade-in Play may start, and any fade still running.
        StopAllCoroutines();
        targetSource.volume = 0;
    }

    /// <summary>
    /// Stops at once, whatever stopInstant says, and drops running fades and pending delayed calls.
    /// </summary>
    public void ForceStop()
    {
        CancelInvoke();
        StopAllCoroutines();
        if (targetSource != null)
        {
            targetSource.Stop();
        }
    }

    public void StopDelayed(float delay)
    {
        Invoke("Stop", delay);
    }
}
