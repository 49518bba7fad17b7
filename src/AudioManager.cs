/*
 * Plays music and sound effects through a pool of child objects, each with its own AudioSource,
 * reached through the shared Instance. Init creates channel 0, and playClipOnOpenChannel hands out
 * the lowest channel that is not playing, adding channels as needed. One channel is taken for
 * music on the first playMusic call and kept for it. Later music changes fade out and back in on
 * that same channel. The music volume is stored through Memory, so it persists between runs.
 * Timed, repeating and talk sounds run as coroutines, and Clear stops all of them.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : Manager {

	private static AudioManager instance;
    public static AudioManager Instance
    {
        get { return Manager.GetInstance(ref instance); }
        private set { }
    }

    /// <summary>
    /// Reads and writes the stored preference. Setting it also changes the volume of an existing
    /// music channel at once, and a running fade picks up the new value on its next frame.
    /// </summary>
    public float musicVolume
    {
        get { return Memory.GetFloat("musicVolume"); }
        set
        {
            Memory.SetFloat("musicVolume", value);
            if (musicChannel != -1)
                audioChannels[musicChannel].audio.volume = value;
        }
    }

	/// <summary>
	/// This is the size of the channel array. Slots fill in order from 0 and are never removed, so
	/// lastChannel is always the highest filled index.
	/// </summary>
	private const int MAX_CHANNELS = 50;
	private GameObject[] audioChannels;
	
	int lastChannel = -1;
	/// <summary>
	/// Stays -1 until playMusic first claims a channel. After that, this index is reserved for
	/// music and is skipped by playClipOnOpenChannel and Clear.
	/// </summary>
	int musicChannel = -1;

    public int createAudioSource() 
	{
		// The index is increased first, so the first call (from Init) creates channel 0 and each
		// call returns the index it just filled.
		lastChannel += 1;
		GameObject newSource = new GameObject ("Audio Channel " + lastChannel);
		audioChannels[lastChannel] = newSource;
		newSource.transform.parent = this.transform;
        newSource.AddComponent<AudioSource>();
        AudioSource audio = newSource.GetComponent<AudioSource>();
		// Channels start silent, and playClipOnChannel sets the clip, loop and volume before
		// playing.
		audio.playOnAwake = false;
        
		return lastChannel;
	}
	
	public void playClipOnChannel(AudioClip theClip, int chan, bool looping = false, float volume = 1.0f)
	{
		audioChannels[chan].audio.volume = volume;
		audioChannels[chan].audio.loop = looping;
		audioChannels[chan].audio.clip = theClip;
		audioChannels[chan].audio.Play();
		// Renames the channel object after the clip it last played.
		audioChannels[chan].gameObject.name = theClip.name;
	}
	
	/// <summary>
	/// Returns a channel index only for plain one-shot or looping playback. A missing clip, a
	/// random repeat or a capped duration all return -1, so those sounds can't be reached by
	/// channel later. When random and duration are both set, random wins.
	/// </summary>
	public int PlaySound(string name, float volume=1.0f, bool loop=false, float duration=0.0f, float delay=0.0f, bool random=false, float randomMin=0, float randomMax=0)
	{
		AudioClip theClip = Resources.Load("Music/"+name) as AudioClip;
		if (!theClip)
		{
			return -1;
		}
			
		if (!random && duration<=0)
		{
			return playClipOnOpenChannel(theClip, loop, volume);
		}
		else
		{
			if (random == true)
			{
				StartCoroutine(RepeatAudio(theClip, volume, randomMin, randomMax));
			}
			else if(duration>0)
			{
				StartCoroutine(CapAudio(theClip, volume, duration, loop));
			}
			return -1;
		}
	}
	
	/// <summary>
	/// Runs until StopAllCoroutines in Clear ends it. Each pass plays the clip on a free channel,
	/// then waits a random gap measured from the clip's start. For example, randomMin 2, randomMax
	/// 5 and Random.value 0.4 give 2 + 0.4 * 3 = 3.2 seconds.
	/// </summary>
	public IEnumerator RepeatAudio(AudioClip theClip, float volume, float randomMin, float randomMax)
	{
		while(true)
		{
			playClipOnOpenChannel(theClip, false, volume);
			float timeBucket = randomMin + Random.value * (randomMax-randomMin);
			while (timeBucket > 0.0f)
			{
				timeBucket -= Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	public IEnumerator CapAudio(AudioClip theClip, float volume, float duration, bool loop)
	{
		int capIndex = playClipOnOpenChannel(theClip, loop, volume);
		float timeBucket = 0.0f;
		// Adds up frame time so the clip, looping or not, is stopped after about duration seconds.
		// A non-looping clip that is shorter simply ends first.
		while (timeBucket < duration)
		{
			timeBucket += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		stopClipOnChannel(capIndex);
	}
	
	protected override void Init ()
	{
		audioChannels = new GameObject[MAX_CHANNELS];
		for (int lp = 0; lp<audioChannels.Length; ++lp)
		{
			audioChannels[lp] = null;
		}
		
		createAudioSource();
		
		// 0.5 is only the default: a stored preference is kept.
		if (!Memory.HasKey("musicVolume"))
			musicVolume = .5f;

        SetTalkFolder("Talk");
	}

    public void playMusic(string name)
    {
        AudioClip theClip = Resources.Load("Music/" + name) as AudioClip;
        if (musicChannel != -1)
        {
            StartCoroutine(FadeAndPlayMusic(theClip));
        }
        else
        {
            if (!theClip)
                return;

            musicChannel = playClipOnOpenChannel(theClip, true, musicVolume);
        }
    }

    public void stopMusic()
    {
        // With no music channel yet there is no music to stop.
        if (musicChannel != -1)
            StartCoroutine(FadeAndPlayMusic(null));
    }

    private const float MUSIC_SPEED = 2f;
    /// <summary>
    /// Fades the music channel out and, if a clip is given, starts that clip on the same channel
    /// and fades it in. With MUSIC_SPEED 2, bucket grows by twice the frame time until it reaches
    /// 1, so each fade takes about 0.5 s.
    /// </summary>
    IEnumerator FadeAndPlayMusic(AudioClip theClip)
    {
        AudioSource musicSource = audioChannels[musicChannel].GetComponent<AudioSource>();

        float bucket = 0;
        while (bucket < 1f)
        {
            bucket += Time.deltaTime * MUSIC_SPEED;
            musicSource.volume = Mathf.Lerp(musicVolume, 0f, bucket / 1f);

            yield return new WaitForEndOfFrame();
        }

        // A null clip, from stopMusic or a name that loads nothing, leaves the old clip on the
        // channel at zero volume instead of stopping it.
        if (theClip == null)
            yield break;


        // Starts near silence so the fade-in below has no jump in volume.
        playClipOnChannel(theClip, musicChannel, true, .01f);
        
        bucket = 0;
        while (bucket < 1f)
        {
            bucket += Time.deltaTime * MUSIC_SPEED;
            musicSource.volume = Mathf.Lerp(0f, musicVolume, bucket / 1f);

            yield return new WaitForEndOfFrame();
        }
    }

	/// <summary>
	/// Scans channels 0 to lastChannel for the lowest one not playing, always skipping the music
	/// channel. It adds a new channel only when every existing one is busy. It returns -1 only when
	/// createIfNeeded is false and no channel is free.
	/// </summary>
	public int playClipOnOpenChannel(AudioClip theClip, bool looping=false, float volume=1.0f, bool createIfNeeded=true)
	{
		for (int lp=0; lp <= lastChannel; ++lp)
		{
			if (lp == musicChannel)	continue;

			if (audioChannels[lp].audio.isPlaying==false)
			{
				playClipOnChannel(theClip, lp, looping, volume);
				return lp;
			}
		}
			
		if (createIfNeeded)
		{
			int newLastChannel = createAudioSource();
			playClipOnChannel(theClip, newLastChannel, looping, volume);
			return newLastChannel;
		}
		
		return -1;
	}

    AudioClip[] talkClips;
    public void SetTalkFolder(string folder)
    {
        talkClips = Resources.LoadAll<AudioClip>("Audio/" + folder);
    }

    bool talk = false;
    public void Talk()
    {
        // The flag keeps a second routine from starting while one is running. TalkRoutine sets the
        // flag before its first yield.
        if (!talk)
        {
            StartCoroutine("TalkRoutine");
        }
    }

    public void StopTalking()
    {
        talk = false;
    }

    IEnumerator TalkRoutine()
    {
        talk = true;

        int talkSource = -1;
        while (talk)
        {
            // Picks a clip pseudo-randomly. For example, Random.value 0.4567 gives 456, and with 5
            // clips 456 % 5 = 1.
            AudioClip currTalkClip = talkClips[(int)(Random.value * 1000) % talkClips.Length];
            if (talkSource == -1)
            {
                // The first clip claims a free channel, and later clips reuse that same channel,
                // so talking uses one channel the whole time.
                talkSource = playClipOnOpenChannel(currTalkClip);
            }
            else
            {
                playClipOnChannel(currTalkClip, talkSource);
            }

            // Waits until the clip ends or StopTalking clears the flag. The channel is then
            // stopped, which cuts off an interrupted clip.
            while(talk && audioChannels[talkSource].audio.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }

            stopClipOnChannel(talkSource);

            yield return new WaitForEndOfFrame();
        }
    }

    public void Clear()
    {
        // This also ends any fade, repeat, cap or talk coroutine, and the loop below stops every
        // channel except the music channel.
        StopAllCoroutines();

        for (int i = 0; i < audioChannels.Length; i++)
        {
            if (i == musicChannel)
                continue;

            stopClipOnChannel(i);
        }
    }

	public void stopClipOnChannel(int chan)
	{
        // Unfilled slots are null, and this check lets Clear walk the whole array.
        if (audioChannels[chan] != null && audioChannels[chan].audio != null)
            audioChannels[chan].audio.Stop();
	}
	
	public void pauseClipOnChannel(int chan)
	{
		audioChannels[chan].audio.Pause();
	}
	
	public void muteChannel(int chan)
	{
		// Toggles the mute state rather than setting it, so calling it twice restores the channel.
		audioChannels[chan].audio.mute = !audioChannels[chan].audio.mute;
	}
	
	public bool isMuted(int chan)
	{
		return audioChannels[chan].audio.mute;
	}
	
	
}
