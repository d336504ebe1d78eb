/*
 * Checks the music controller's playlist with fade-in, cross-fade, looping and fade-out.
 * Controller stores the music volume in prefs and builds three child tracks, each with a 3 s clip.
 * The tests start music through PlayMusic, the controller's Play and Stop, and a StopMusic
 * trigger, then read each track's playing state and volume at set times. The tests also cover a
 * StopMusic with no controller and an empty playlist.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

// Job 10: the music playlist with cross-fades, started and stopped by PlayMusic / StopMusic.
public class MusicTests : Scene
{
	private static MusicController Controller(float musicVolume)
	{
		// Stored before the controller is added, so the controller sees this value.
		PlayerPrefs.SetFloat("musicVolume", musicVolume);
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		MusicController music = Host.Add<MusicController>(Make("MusicController"));
		music.musics = new MusicControllerItem[3];
		for (int i = 0; i < 3; i++)
		{
			AudioSource source = Host.Add<AudioSource>(Make("Track" + i, default, null, music.transform));
			Host.SetClip(source, Host.Sound("Track" + i, 3f));
			music.musics[i] = new MusicControllerItem { audioSource = source };
		}
		return music;
	}

	private static AudioSource Track(MusicController music, int i) { return music.musics[i].audioSource; }

	[Fact]
	public void PlayMusicFadesInAndStopMusicFadesOut()
	{
		MusicController music = Controller(1f);
		PlayMusic play = Host.Add<PlayMusic>(Make("LevelMusic"));
		play.@event = ActivationEvent.Start;
		play.musicIndexes = new[] { 2 };
		Host.Add<StopMusic>(Make("Silence", new Vector3(10f, 0f, 0f)));
		// A trigger at x 10. Moving the player there starts the fade-out.
		Host.Box(GameObject.Find("Silence"), Vector3.one, true);
		GameObject player = Make("Player", default, "Player");
		Host.Box(player, Vector3.one);
		Host.Run(0.5f);
		Assert.True(Track(music, 2).isPlaying);
		Assert.False(Track(music, 0).isPlaying);
		// After 0.5 s of fade-in the volume is about 0.5, a rise of about 1 per second.
		Assert.InRange(Track(music, 2).volume, 0.45f, 0.55f);

		player.transform.position = new Vector3(10f, 0f, 0f);
		Host.Run(0.3f);
		Assert.InRange(Track(music, 2).volume, 0.15f, 0.3f);
		Host.Run(0.3f);
		// Within 0.6 s of the trigger, the volume reaches 0 and the track stops.
		Assert.Equal(0f, Track(music, 2).volume);
		Assert.False(Track(music, 2).isPlaying);
	}

	[Fact]
	public void PlaylistCrossFadesAndLoopsUnderTheMusicVolume()
	{
		MusicController music = Controller(0.5f);
		Host.Step();
		music.Play(new[] { 0, 1 });
		Host.Run(1.5f);
		// At a music volume of 0.5, the track holds at 0.5, not 1.
		Assert.Equal(0.5f, Track(music, 0).volume);
		// The next track starts fadeOutSpeed (1) before the clip's end (3 s).
		Host.Run(0.75f);
		Assert.True(Track(music, 0).isPlaying && Track(music, 1).isPlaying);
		Assert.InRange(Track(music, 0).volume, 0.01f, 0.49f);
		Assert.InRange(Track(music, 1).volume, 0.01f, 0.49f);
		Host.Run(1f);
		// Track 0's 3 s clip has ended by 3.25 s.
		Assert.False(Track(music, 0).isPlaying);
		Host.Run(1f);
		// After track 1, the playlist loops back to track 0.
		Assert.True(Track(music, 0).isPlaying);
	}

	[Fact]
	public void MissingControllerEmptyListAndIdleStop()
	{
		PlayMusic play = Host.Add<PlayMusic>(Make("LevelMusic"));
		play.@event = ActivationEvent.Start;
		play.musicIndexes = new[] { 0 };
		Host.Step();
		play.@event = ActivationEvent.OnClick;
		play.OnClick(); // stays idle, as on the other events
		Host.Add<StopMusic>(Make("Silence"));
		// A StopMusic with no controller in the scene throws on the next step.
		Assert.Throws<NullReferenceException>(() => Host.Step());

		Host.Reset();
		MusicController music = Controller(1f);
		Host.Step();
		music.Stop();
		music.Play(new int[0]);
		// Stop with nothing playing and Play with an empty list leave every track silent.
		Host.Run(0.1f);
		Assert.False(Track(music, 0).isPlaying);
	}
}
