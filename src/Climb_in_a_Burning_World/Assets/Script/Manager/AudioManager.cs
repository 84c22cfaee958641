/*
 * Plays sound effects as one-shots on one source and looping zone music on another, each gated by
 * a static switch. Clips are looked up by the scale's place in the enum, by temperature tier id or
 * by clip name. Any lookup that finds nothing yields null, which PlayEffect skips without a sound.
 * Jump and engulf effects take their pitch from the object's mass.
 */
using System.Collections.Generic;
using UnityEngine;

// Attached under GameManager
public class AudioManager : SingletonBehavior<AudioManager>
{
    public const float LIGHTEST_PITCH = 1.2f;           // pitch at FlammableObjectControl.MIN_MASS
    public const float HEAVIEST_PITCH = 0.8f;           // pitch at FlammableObjectControl.MAX_MASS

    // Switches set by the menu
    public static bool IsBGMEnabled = true;
    public static bool IsSFXEnabled = true;

    // Sources
    public AudioSource MusicSource;
    public AudioSource EffectSource;

    // Clips, one per world scale (SCALE1 first)
    public List<AudioClip> JumpClips = new List<AudioClip>();
    public List<AudioClip> EngulfClips = new List<AudioClip>();
    public List<AudioClip> ExplosionClips = new List<AudioClip>();

    // Clips by temperature tier id
    public List<AudioClip> TempUpClips = new List<AudioClip>();

    // Clips named after ObjectSoundName
    public List<AudioClip> ObjectClips = new List<AudioClip>();

    // Music named after BlockType
    public List<AudioClip> ZoneClips = new List<AudioClip>();

    #region Method
    public void PlayJumpSound(float mass, WorldScales scale)
    {
        PlayEffect(GetScaleClip(JumpClips, scale), GetPitch(mass));
    }

    public void PlayEngulfSound(float mass, WorldScales scale)
    {
        PlayEffect(GetScaleClip(EngulfClips, scale), GetPitch(mass));
    }

    public void PlayExplosionSound(WorldScales scale)
    {
        PlayEffect(GetScaleClip(ExplosionClips, scale), 1f);
    }

    public void PlayTempUpSound(int id)
    {
        PlayEffect(GetClip(TempUpClips, id), 1f);
    }

    public void PlayObjectSound(string name)
    {
        PlayEffect(ObjectClips.Find(c => c.name == name), 1f);
    }

    // Switches the looping music to the zone's clip when it differs
    public void ChangeZone(EnvironmentModel environment)
    {
        if (!IsBGMEnabled)
        {
            return;
        }
        // Music is matched by clip name against the block type's enum name, so only the type picks
        // the music, not the scale or the hero flag.
        AudioClip clip = ZoneClips.Find(c => c.name == environment.Type.ToString());
        // Leaving a clip that is already set alone keeps the music from restarting when the same
        // zone type comes again.
        if (clip == null || clip == MusicSource.clip)
        {
            return;
        }
        MusicSource.clip = clip;
        MusicSource.loop = true;
        MusicSource.Play();
    }

    public void PauseBGM(bool pause)
    {
        if (pause)
        {
            MusicSource.Pause();
        }
        else
        {
            MusicSource.Play();
        }
    }
    #endregion

    #region Private Method
    private void PlayEffect(AudioClip clip, float pitch)
    {
        if (!IsSFXEnabled || clip == null)
        {
            return;
        }
        // Pitch belongs to the shared source, so it also applies to one-shots still playing from
        // earlier calls.
        EffectSource.pitch = pitch;
        EffectSource.PlayOneShot(clip);
    }

    // Heavier objects sound lower
    private static float GetPitch(float mass)
    {
        // t runs from 0 at MIN_MASS to 1 at MAX_MASS, and Lerp clamps it; a mass halfway between
        // gives 1.2 + (0.8 - 1.2) * 0.5 = 1.0.
        float t = (mass - FlammableObjectControl.MIN_MASS) / (FlammableObjectControl.MAX_MASS - FlammableObjectControl.MIN_MASS);
        return Mathf.Lerp(LIGHTEST_PITCH, HEAVIEST_PITCH, t);
    }

    // SCALE1 is rank 1, at index 0
    private static AudioClip GetScaleClip(List<AudioClip> clips, WorldScales scale)
    {
        // A scale at position 1 of the enum's value list maps to clip 0; one at position 0 gives
        // -1, which GetClip turns into null.
        return GetClip(clips, Utility.GetEnumValues<WorldScales>().IndexOf(scale) - 1);
    }

    private static AudioClip GetClip(List<AudioClip> clips, int index)
    {
        if (index < 0 || index >= clips.Count)
        {
            return null;
        }
        return clips[index];
    }
    #endregion
}
