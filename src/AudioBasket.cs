/*
 * Holds a list of AudioEffect entries played by index through SharedInfo.audioMarket at this
 * object's start position, and can pass a play request on to another basket.
 */
using UnityEngine;

public class AudioBasket : MonoBehaviour
{
    public AudioBasket remote;
    public AudioEffect[] effects;

    private Vector3 myPosition;

    private int lastRandom;

	// Use this for initialization
	void Start()
    {
        // Position is read once, so a basket that moves keeps playing at its start point.
        myPosition = transform.position;
	}

    public void PlayAudioIndex(int index)
    {
        // index must lie within effects.
        SharedInfo.audioMarket.PlayEffect(myPosition, effects[index]);
    }

    public void StopAudioIndex(int index)
    {
        effects[index].StopEffect();
    }

    public bool IsPlayingIndex(int index)
    {
        return effects[index].mySource.isPlaying;
    }

    public void RemoteAudioBasket(int index)
    {
        // Plays the given index from the remote basket's own effects list.
        remote.PlayAudioIndex(index);
    }
}
