/*
 * Singleton that plays one-shot clips through its AudioSource, either at the default level or with
 * a volume scale.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFX : MonoBehaviour
{
    public static SFX instance;
    
    private AudioSource aud;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }

        // A later copy destroys its whole GameObject, so the first instance stays the one that
        // plays sounds.
        if(instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        aud = GetComponent<AudioSource>();
    }

    public void PlayFX(AudioClip clip)
    {
        aud.PlayOneShot(clip);
    }

    public void PlayFX(AudioClip clip, float volume)
    {
        aud.PlayOneShot(clip, volume);
    }
}
