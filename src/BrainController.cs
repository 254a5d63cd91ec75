/*
 * Turns the point and moveGlasses flags into Animator triggers, which Update checks every frame.
 * Point and MoveGlasses each start a coroutine that sets its flag again every animationInterval
 * seconds, so the chosen gesture repeats until the other one is started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BrainController : MonoBehaviour
{
    [SerializeField]
    private float animationInterval;

    public bool idle;
    public bool point;
    public bool moveGlasses;

    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        Animate();
    }

    public void Animate()
    {
        // Flags are checked in the order idle, point, moveGlasses, and only the first one that is
        // set is consumed per call, so a set idle holds back the others for one frame.
        if (idle)
        {
            idle = false;
        }
        else if (point)
        {
            anim.SetTrigger("Point");
            point = false;
        }
        else if (moveGlasses)
        {
            anim.SetTrigger("MoveGlasses");
            moveGlasses = false;
        }
    }

    public void Point()
    {
        StopAllCoroutines();
        StartCoroutine(PointRoutine());
    }

    public IEnumerator PointRoutine()
    {
        point = true;
        yield return new WaitForSeconds(animationInterval);
        StartCoroutine(PointRoutine());
    }

    public void MoveGlasses()
    {
        StopAllCoroutines();
        StartCoroutine(MoveGlassesRoutine());
    }

    public IEnumerator MoveGlassesRoutine()
    {
        moveGlasses = true;
        yield return new WaitForSeconds(animationInterval);
        StartCoroutine(MoveGlassesRoutine());
    }
}
