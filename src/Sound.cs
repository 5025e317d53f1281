/*
 * Awake adds two AudioSources. One plays one-shot effects, and the other loops the background clip
 * loaded by name from the sound folder. The volume properties pass straight through to them.
 */
using UnityEngine;

public class Sound : Singleton<Sound>
{
    AudioSource effect;
    AudioSource bg;

    public float EffectVolume
    {
        get { return effect.volume; }
        set { effect.volume = value; }
    }

    public float BgVolume
    {
        get { return bg.volume; }
        set { bg.volume = value; }
    }

    protected override void Awake()
    {
        // The sources exist only after Awake. Before that, the volume properties throw
        // NullReferenceException.
        base.Awake();
        effect = gameObject.AddComponent<AudioSource>();
        bg = gameObject.AddComponent<AudioSource>();
    }

    public void PlayEffect(string name)
    {
        effect.PlayOneShot(Resources.Load<AudioClip>(Consts.Path_Sound + name));
    }

    public void PlayBg(string name)
    {
        bg.clip = Resources.Load<AudioClip>(Consts.Path_Sound + name);
        bg.loop = true;
        bg.Play();
    }
}
