/*
 * Relays UI animation calls to GameHandler and plays the level-complete particles. Each action has
 * a flag that stays set for two seconds, so repeated calls within that window neither replay the
 * particles nor advance more than one level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanvasAnimatorHandler : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem levelCompleteParticles;

    private bool playedParticles;
    private bool switchedLvl;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TutorialWheelCall()
    {
        GameHandler.instance.TutorialSpin();
    }

    public void PlayLevelCompleteParticles()
    {
        StartCoroutine(PlayParticleRoutine());
    }

    IEnumerator PlayParticleRoutine()
    {
        if(!playedParticles)
        {
            levelCompleteParticles.Play();
            playedParticles = true;
        }

        yield return new WaitForSeconds(2f);
        playedParticles = false;
    }

    public void CallNextLevel()
    {
        StartCoroutine(NextLevelRoutine());
    }

    IEnumerator NextLevelRoutine()
    {

        // The Confirm UI trigger fires on every call, even when the level switch below is skipped.
        GameHandler.instance.TriggerUI("Confirm");
        
        if (!switchedLvl)
        {
            Debug.Log("Next Level Called");
            GameHandler.instance.NextLevel();
            switchedLvl = true;
        }

        // After two seconds the Play trigger fires and the guard resets.
        yield return new WaitForSeconds(2f);
        GameHandler.instance.TriggerUI("Play");
        switchedLvl = false;
    }
}
