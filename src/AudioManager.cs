using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [SerializeField]
    private GameObject soundPrefab;

    [SerializeField]
    private AudioSource musicPlayer;

    [SerializeField]
    private List<AudioClip> musicClips;

    [SerializeField]
    private AudioClip matchSound;
    [SerializeField]
    private AudioClip levelCompleteSound;
    [SerializeField]
    private AudioClip coinSpawnSound;

    /// <summary>
    /// The first instance becomes the shared one. A later one removes only this component, not its
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.Log("Found another Audio manager");
            Destroy(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(PlayMusic());
    }

    /// <summary>
    /// Plays the current clip, waits its length, then picks a random clip and starts itself again,
    /// so music keeps going while the object lives.
    /// </summary>
    IEnumerator PlayMusic()
    {
        if(musicPlayer.clip == null)
        {
            // Integer Random.Range excludes the upper bound, so the index stays inside the list.
            // An empty list would throw here.
            musicPlayer.clip = musicClips[Random.Range(0, musicClips.Count)];
        }

        musicPlayer.Play();
        
        yield return new WaitForSeconds(musicPlayer.clip.length);

        musicPlayer.Stop();
        musicPlayer.clip = musicClips[Random.Range(0, musicClips.Count)];
        musicPlayer.Play();

        StartCoroutine(PlayMusic());
    }

    public void playCoinSpawnSound()
    {
        StartCoroutine(PlaySoundRoutine(coinSpawnSound, true));
    }

    public void PlayMatchSound()
    {
        StartCoroutine(PlaySoundRoutine(matchSound));
    }

    public void PlayLevelCompleteSound()
    {
        StartCoroutine(PlaySoundRoutine(levelCompleteSound));
    }

    /// <summary>
    /// Each effect gets its own instance under the main camera, so overlapping sounds don't cut
    /// each other off. The instance is destroyed once the clip has played at its pitch.
    /// </summary>
    IEnumerator PlaySoundRoutine(AudioClip clip, bool randomPitch = false)
    {
        GameObject soundGo = Instantiate(soundPrefab, Camera.main.transform);
        AudioSource player = soundGo.GetComponent<AudioSource>();
        player.clip = clip;

        if(randomPitch)
        {
            // Float Random.Range can return both ends, so the pitch lies between 0.8 and 1.2.
            player.pitch = Random.Range(0.8f, 1.2f);
        }

        player.Play();

        // A lower pitch plays slower, so the clip lasts its length divided by the pitch.
        yield return new WaitForSeconds(clip.length / player.pitch);

        Destroy(soundGo);
    }

    public void MuteMusic()
    {
        musicPlayer.mute = true;
    }

    public void UnmuteMusic()
    {
        musicPlayer.mute = false;
    }
}
