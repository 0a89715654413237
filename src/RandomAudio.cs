/*
 * Plays one of its clips at random, and with more than one clip never the same index twice in a
 * row.
 */
using System;

using UnityEngine;

[Serializable]
public class RandomAudio
{
    public bool doesRepeat;
    public AudioEffect[] clips;

    private int lastPlayed;

    public void PlayNextAudio()
    {
        // A single clip is played directly, since the redraw loop could never find a different
        // index.
        if (clips.Length == 1)
        {
            clips[0].PlayEffect(1.0f);
            return;
        }

        int playThis = -1;
        // Draws again until the index differs from the last one; lastPlayed starts at 0, so the
        // first pick is never clip 0.
        while (playThis == -1 || playThis == lastPlayed)
            playThis = (int)(UnityEngine.Random.value * clips.Length);
        lastPlayed = playThis;
        clips[playThis].PlayEffect(1.0f);
    }
}
