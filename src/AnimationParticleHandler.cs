/*
 * Exposes one public method that plays the serialized particle system.
 */
using UnityEngine;

public class AnimationParticleHandler : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particles;

    public void PlayParticles()
    {
        particles.Play();
    }

}
