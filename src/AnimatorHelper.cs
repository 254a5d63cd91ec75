/*
 * Exposes parameterless methods that play either of two particle systems, play either of two clips
 * through this object's AudioSource, or set the Animator's "Trigger" parameter.
 */
using UnityEngine;

public class AnimatorHelper : MonoBehaviour
{
    [SerializeField] private ParticleSystem particle1;
    [SerializeField] private ParticleSystem particle2;
    [SerializeField] private AudioClip audio1;
    [SerializeField] private AudioClip audio2;
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        // audioSource stays null until Start runs, so both PlaySound methods need Start done and
        // an AudioSource on this object.
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayParticle1()
    {
        particle1.Play();
    }

    public void PlayParticle2()
    {
        particle2.Play();
    }

    public void PlaySound1()
    {
        // Swapping the clip then calling Play restarts the one source with the new clip, cutting
        // off any sound already playing.
        audioSource.clip = audio1;
        audioSource.Play();
    }

    public void PlaySound2()
    {
        audioSource.clip = audio2;
        audioSource.Play();
    }

    public void ItemClicked()
    {
        GetComponent<Animator>().SetTrigger("Trigger");
    }
}
