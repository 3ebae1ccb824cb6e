/*
 * Plays sound effects, tutorial voice clips and looping background music through AudioSources that
 * it adds to its own GameObject. There are two effect sets. For the fixed SoundId table, Awake
 * creates every AudioSource up front from a local list of paths. SoundData entries get their
 * AudioSource on first play, and it is then cached in a dictionary keyed by ID. Effect playback
 * checks UserManager.optionSound and music checks optionMusic on each call, so changing a setting
 * takes effect at the next play. Serve and chef sounds remember the last ID played, so a new
 * request either waits for it or replaces it, and coroutines handle delayed plays and timed loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager> {
    /// <summary>
    /// Values index kMusicFiles; kMaxId is not a track and marks the state where no music clip has
    /// been loaded yet.
    /// </summary>
    public enum MusicIds {
        kMenu = 0,
        kStageMode1 = 1,
        kStageMode2 = 2,
        kRankingMode = 3,
        kMaxId
    };

    public AudioSource tutorSources;
    /// <summary>
    /// Resources paths indexed by MusicIds, so their order must match that enum; being a public
    /// serialized field, values set in the Inspector replace this initializer.
    /// </summary>
    public string[] kMusicFiles =
        { "BGM/title_bgm", 
          "BGM/ingame_bgm1", 
          "BGM/ingame_bgm2",
          "BGM/ranking_bgm" 
        };

    /// <summary>
    /// One slot per SoundId; a slot stays null when its clip fails to load, which is why every
    /// access tests the slot first.
    /// </summary>
    public AudioSource[] audioSources = new AudioSource[(int)SoundId.MAX];
    /// <summary>
    /// Last serve sound that was actually played; PlayServeSound refuses new serve sounds while
    /// this one is still playing.
    /// </summary>
    SoundData.ID save_serve_id = SoundData.ID.kVoiceAmazing;
    /// <summary>
    /// Last chef sound started by PlayChefSound, checked and stopped before the next one.
    /// </summary>
    SoundId save_chef_id = SoundId.SHE_HURRY_1;

    /// <summary>
    /// Filled lazily by LoadSound or all at once by LoadSoundAll; an ID absent here has never been
    /// loaded.
    /// </summary>
    Dictionary<SoundData.ID, AudioSource> audio_sounds_ = new Dictionary<SoundData.ID, AudioSource>(SoundData.Count);
    AudioSource music_;
    /// <summary>
    /// Starts at kMaxId so the first PlayMusic(id) call always sees a different ID and loads a
    /// clip.
    /// </summary>
    MusicIds musicId_ = MusicIds.kMaxId;

	protected SoundManager()
	{
		
	}

    void Awake()
    {
        // Entry i is loaded for SoundId value i, so this order must follow the SoundId numbering
        // and cover every value below SoundId.MAX.
        string[] kSoundFiles =
        {
            "Sound/game_start", "Sound/game_end", "Sound/touch",
            "Sound/guest_in", "Sound/guest_call", "Sound/guest_food",
            "Sound/grinder", "Sound/fry", "Sound/mixer",
            "Sound/bingsoo", "Sound/boil", "Sound/hongdae",
            "Sound/sink_in", "Sound/chef_cook", "Sound/applause_great",
            "Sound/applause_awesome", "Sound/finish_cook", "Sound/miss_food",
            "Sound/get_food", "Sound/time",
            "Sound/14_yay", 
			"Sound/15_yahooo", 
			"Sound/16_perfect", 
			"Sound/19_gottamovefaster", 
			"Sound/20_hurryhurryhurry", 
			"Sound/21_supersaucey", 
			"Sound/22_nowwerecookingwithfire", 
			"Sound/23_hotplatehotplatehotplate", 
			"Sound/24_thatshot", 
			"Sound/25_businessisboomin", 
			"Sound/26_mmmm",
        };

        for (int i = 0; i < (int)SoundId.MAX; ++i)
        {
            AudioClip audioClip = Resources.Load(kSoundFiles[i], typeof(AudioClip)) as AudioClip;
            // When Resources.Load yields no clip, no AudioSource is added and the slot stays null,
            // so Play and Stop skip that sound.
            if (audioClip)
            {
                audioSources[i] = gameObject.AddComponent<AudioSource>();
                audioSources[i].volume = 1.0f;
                audioSources[i].Stop();
                audioSources[i].clip = audioClip;
                audioSources[i].loop = false;
                audioSources[i].playOnAwake = false;
            }
        }
        // BGM
        music_ = gameObject.AddComponent<AudioSource>();
        music_.loop = true;
        music_.playOnAwake = false;
    }

    /// <summary>
    /// Adds a new AudioSource on each call, so loading an ID again adds another component and
    /// replaces the dictionary entry; the clip is whatever Resources.Load returns for the entry's
    /// filename.
    /// </summary>
    public void LoadSound(SoundData.ID id)
    {
        stSoundData sound = SoundData.data[(int)id];
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.loop = false;
        source.playOnAwake = false;
        source.clip = Resources.Load(sound.filename, typeof(AudioClip)) as AudioClip;
        audio_sounds_[id] = source;
    }

    /// <summary>
    /// Preloads every SoundData entry, assuming position i in SoundData.data belongs to the ID
    /// whose value is i.
    /// </summary>
    public void LoadSoundAll()
    {
        for (int i = 0; i < SoundData.Count; ++i)
        {
            stSoundData sound = SoundData.data[i];
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.loop = false;
            source.playOnAwake = false;
            source.clip = Resources.Load<AudioClip>(sound.filename);
            audio_sounds_[(SoundData.ID)i] = source;
        }
    }

    // 튜토리얼 가이드 음성 출
    public void PlayTutorAudio(string audioFile)
    {
        if (tutorSources)
        {
            tutorSources.Stop();
            Destroy(tutorSources);
        }

        if (audioFile == null)
        {
            return;
        }

        tutorSources = new AudioSource();

        AudioClip audioClip = Resources.Load(audioFile, typeof(AudioClip)) as AudioClip;
        if (audioClip)
        {
            tutorSources = gameObject.AddComponent<AudioSource>();
            tutorSources.volume = 1.0f;
            tutorSources.clip = audioClip;
            tutorSources.loop = false;
            tutorSources.playOnAwake = false;
            tutorSources.Play();
        }
    }

    /// <summary>
    /// Does nothing while sound is disabled or for IDs at or above SoundId.MAX; the loop flag is
    /// set again on every call.
    /// </summary>
    public void Play(SoundId eIndex)
    {
        if (!Singleton<UserManager>.Instance.optionSound)
        {
            return;
        }

        if (eIndex >= SoundId.MAX)
        {//exception
            return;
        }

        bool loop = false;

        // These four sounds repeat until Stop or AllAudioStop ends them; every other SoundId plays
        // once.
        if (eIndex == SoundId.BINGSU
          || eIndex == SoundId.CHEF_COOK
          || eIndex == SoundId.MIXER
          || eIndex == SoundId.TIME)
        {
            loop = true;
        }

        int index = (int)eIndex;
        if (audioSources[index])
        {
            audioSources[index].loop = loop;
            audioSources[index].Play();
        }
    }

    /// <summary>
    /// Casts a raw number to SoundId, relying on Play's own upper-bound check.
    /// </summary>
    public void Play(int sound_id)
    {
        Play((SoundId)sound_id);
    }

    /// <summary>
    /// Returns false while sound is disabled, even if a source is still audible; PlayChefSound
    /// depends on this answer.
    /// </summary>
    public bool IsPlaying(SoundId eIndex)
    {
        if (!Singleton<UserManager>.Instance.optionSound)
        {
            return false;
        }

        if (eIndex >= SoundId.MAX)
        {//exception
            return false;
        }

        int index = (int)eIndex;
        if (audioSources[index] && audioSources[index].isPlaying)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Affects only the SoundId table and the tutorial voice; dictionary sounds and music keep
    /// their volume.
    /// </summary>
    public void AllAudioVolumn(float volume)
    {
        for (int i = 0; i < (int)SoundId.MAX; ++i)
        {
            if (i < (int)SoundId.MAX &&
                audioSources[i])
            {
                audioSources[i].volume = volume;
            }
        }

        if (tutorSources)
            tutorSources.volume = volume;
    }

    /// <summary>
    /// Also puts every SoundId source back to volume 1, undoing AllAudioVolumn; dictionary sounds
    /// and music keep playing.
    /// </summary>
    public void AllAudioStop()
    {
        for (int i = 0; i < (int)SoundId.MAX; ++i)
        {
            if (audioSources[i])
            {
                audioSources[i].Stop();
                audioSources[i].volume = 1.0f;
            }
        }
        if (tutorSources)
            tutorSources.Stop();
    }

    /// <summary>
    /// The ID must be below SoundId.MAX because the array is indexed without a range check.
    /// </summary>
    public void Stop(SoundId id)
    {
        if (audioSources[(int)id])
        {
            audioSources[(int)id].Stop();
        }
    }

    public void PlaySound(SoundData.ID id, bool loop = false)
    {
        if (Singleton<UserManager>.Instance.optionSound)
        {
            if (!audio_sounds_.ContainsKey(id))
            {
                LoadSound(id);
            }
            audio_sounds_[id].loop = loop;
            audio_sounds_[id].Play();
        }
    }

    /// <summary>
    /// For example, a duration of 2.5 makes the clip loop and starts a coroutine that calls
    /// StopSound 2.5 seconds later; a duration of 0 or less plays it once.
    /// </summary>
    public void PlaySound(SoundData.ID id, float duration)
    {  // 정해진 시간동안 루프. 0이면 한번만재생.
        if (Singleton<UserManager>.Instance.optionSound)
        {
            if (!audio_sounds_.ContainsKey(id))
                LoadSound(id);

            if(duration > 0f)
            {
                audio_sounds_[id].loop = true;
                audio_sounds_[id].Play();
                StartCoroutine(StopSoundDelay_(id, duration));
            }
            else
            {
                audio_sounds_[id].loop = false;
                audio_sounds_[id].Play();
            }
        }
    }

    /// <summary>
    /// The play goes through PlaySound when the delay ends, so the sound setting is checked at that
    /// moment, not now.
    /// </summary>
    public void PlaySoundDelay(SoundData.ID id, float delay)
    {
        StartCoroutine(PlaySoundDelay_(id, delay));
    }

    /// <summary>
    /// A new serve sound is dropped, not queued, while the previous one is still playing;
    /// save_serve_id changes only when the new sound actually starts.
    /// </summary>
    public void PlayServeSound(SoundData.ID id, bool loop = false)
    {
        if (Singleton<UserManager>.Instance.optionSound)
        {
            if (!audio_sounds_.ContainsKey(id))
            {
                LoadSound(id);
            }
            if (!audio_sounds_.ContainsKey(save_serve_id))
            {
                LoadSound(save_serve_id);
            }
            if (!audio_sounds_[save_serve_id].isPlaying)
            {
                save_serve_id = id;
                audio_sounds_[id].loop = loop;
                audio_sounds_[id].Play();
            }
        }
    }

    /// <summary>
    /// Plays when the previous chef sound has ended, or when priority is true, in which case the
    /// previous one is cut off first.
    /// </summary>
    public void PlayChefSound(SoundId id, bool priority)
    {
        if (Singleton<UserManager>.Instance.optionSound)
        {
            if (!IsPlaying(save_chef_id) || priority)
            {
                Stop(save_chef_id);
                save_chef_id = id;
                Play(id);
            }
        }
    }
    
    public void StopSound(SoundData.ID id)
    {
        if (audio_sounds_.ContainsKey(id))
        {
            audio_sounds_[id].Stop();
        }
    }

    /// <summary>
    /// Loads a clip only when the ID changes; requesting the current ID leaves a playing track
    /// running rather than restarting it.
    /// </summary>
    public void PlayMusic(MusicIds id)
    {
        if (musicId_ != id)
        {
            music_.Stop();
            music_.clip = Resources.Load<AudioClip>(kMusicFiles[(int)id]);
            musicId_ = id;
        }

        PlayMusic();
    }

    /// <summary>
    /// Starts playback only if nothing is playing and music is enabled, so calling it again is
    /// harmless.
    /// </summary>
    public void PlayMusic()
    {
        if (music_.isPlaying != true)
        {
            if (Singleton<UserManager>.Instance.optionMusic)
            {
                music_.Play();
            }
        }
    }


    public void StopMusic()
    {
        music_.Stop();
    }

    public void Vibrate()
    {
    }

    /// <summary>
    /// Runs on this MonoBehaviour, so it stops if the object is disabled or destroyed before the
    /// delay ends.
    /// </summary>
    IEnumerator PlaySoundDelay_(SoundData.ID id, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySound(id);
    }

    IEnumerator StopSoundDelay_(SoundData.ID id, float delay)
    {
        yield return new WaitForSeconds(delay);
        StopSound(id);
    }
}
