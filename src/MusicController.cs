/*
 * Plays a list of audio sources in order and crossfades between them. MusicController.Play stops
 * any current track, stores the index list and starts its first entry. Each Update moves to the
 * next index, wrapping to 0, when the current source has stopped or its scheduled switch time has
 * passed. It then drives every item's fade-out and fade-in by frame time. Each MusicControllerItem
 * keeps its own fade direction, and volume rises no higher than GlobalProperties.musicVolume.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicControllerItem
{
	public AudioSource audioSource;
	
	private bool playing;
	private int fade;
	
	public virtual float FadePlay(float fadeInterval)
	{
		fade = 1;
		if(!audioSource.isPlaying)
		{
			audioSource.volume = 0;
			audioSource.Play();
			playing = true;
			// Returns how long after now the next track should start: the clip length minus the
			// fade interval, so a 60 s clip with an interval of 1 gives 59. A source that is
			// already playing returns -1.
			return audioSource.clip.length - fadeInterval;
		}
		return -1;
	}
	
	public virtual void FadeStop()
	{
		fade = -1;
	}
	
	public virtual void FadeOutUpdate(float speed)
	{
		if(playing && fade == -1)
		{
			float volumeStep = Time.deltaTime * speed;
            // Volume drops by speed per second. Once the next step would go below zero, the source
            // is stopped and marked idle, and both fade updates then do nothing until FadePlay
            // runs again.
            if(audioSource.volume - volumeStep >= 0)
                audioSource.volume -= volumeStep;
            else
            {
    			audioSource.volume = 0;
    			fade = 0;
    			playing = false;
    			audioSource.Stop();               
            }
		}
	}
	
	public virtual void FadeInUpdate(float speed)
	{
		if(playing && fade == 1)
		{
			float volumeStep = Time.deltaTime * speed;
            if(audioSource.volume + volumeStep <= GlobalProperties.musicVolume)
                audioSource.volume += volumeStep;
			else
                audioSource.volume = GlobalProperties.musicVolume;
		}
	}
}

[Serializable]
public class MusicController : MonoBehaviour {
	public MusicControllerItem[] musics;
	public float fadeInSpeed = 1;
	public float fadeOutSpeed = 1;
	
	private int[] playListIndexes;
	private int curPlayListIdx = -1;
	private float nextMusicTime = -1;

	public virtual void Update()
	{
		if(nextMusicTime != -1) {
			if(!musics[playListIndexes[curPlayListIdx]].audioSource.isPlaying || nextMusicTime <= Time.time) {
				musics[playListIndexes[curPlayListIdx]].FadeStop();
				// After the last index it wraps to the first, so the playlist loops; the caller
				// passes fadeOutSpeed as the fade interval.
				curPlayListIdx = curPlayListIdx + 1 < playListIndexes.Length ? curPlayListIdx + 1 : 0;
				nextMusicTime = Time.time + musics[playListIndexes[curPlayListIdx]].FadePlay(fadeOutSpeed);
			}
		}
		
		foreach (MusicControllerItem music in musics)
		{
			music.FadeOutUpdate(fadeOutSpeed);
			music.FadeInUpdate(fadeInSpeed);
		}
	}
	
	public virtual void Play(int[] playListIndexes_)
	{
		Stop();
		
		if(playListIndexes_.Length > 0) {
			playListIndexes = playListIndexes_;
			curPlayListIdx = 0;
			nextMusicTime = Time.time + musics[playListIndexes[curPlayListIdx]].FadePlay(fadeOutSpeed);
		}		
	}
	
	public virtual void Stop()
	{
		// curPlayListIdx of -1 means nothing is playing, so Stop does nothing then.
		if(curPlayListIdx != -1) {
			nextMusicTime = -1;
			musics[playListIndexes[curPlayListIdx]].FadeStop();
			curPlayListIdx = -1;
		}
	}
}
