using UnityEngine;

/// <summary>
/// The game's sounds: music, the wind of the flight, the coin and the crash, one AudioSource each.
/// </summary>
public class ManagerSound : MonoBehaviour {
    [SerializeField]
    private AudioSource music;
    [SerializeField]
    private AudioSource windFlapping;
    [SerializeField]
    private AudioSource takeCash;
    [SerializeField]
    private AudioSource crash;

    private float volumeSound = 1f;
    private float windMix;

    public bool IsPlayMusic {
        set {
            if (value && !music.isPlaying) music.Play();
            else if (!value) music.Stop();
        }
    }

    public float VolumeMusic {
        set { music.volume = value; }
    }

    public float VolumeSound {
        set {
            volumeSound = value;
            takeCash.volume = value;
            crash.volume = value;
            windFlapping.volume = value * windMix;
        }
    }

    // A negative pitch plays the music backwards, as in the life revert.
    public float PitchMusic {
        set { music.pitch = value; }
    }

    public bool IsPlaySoundTakeCash {
        set { if (value) takeCash.Play(); }
    }

    public bool IsPlaySoundCrash {
        set { if (value) crash.Play(); }
    }

    public bool IsPlaySoundWindFlapping {
        set {
            if (value && !windFlapping.isPlaying) windFlapping.Play();
            else if (!value) windFlapping.Stop();
        }
    }

    //Громкость ветра от полета: 0 - тихо, 1 - полный поток
    public float V_wind_flapping_mix {
        set {
            windMix = Mathf.Clamp01(value);
            windFlapping.volume = volumeSound * windMix;
        }
    }

    /// <summary>
    /// Played backwards the music would stop at its start; its time wraps to the end instead.
    /// </summary>
    public void UpdateMusicSwitchTimer() {
        if (music.clip != null && music.pitch < 0f && music.time <= Time.unscaledDeltaTime) {
            music.time = music.clip.length;
            if (!music.isPlaying) music.Play();
        }
    }
}
