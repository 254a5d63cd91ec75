/*
 * Animates a coin that bursts out from where it spawns, flies to a destination and then credits
 * its value to the player's currency. Start picks the destination: the given target, or, when none
 * is set, the player's currency display after a short delay. Both paths run the same three phases:
 * the coin grows from zero while moving out in a random direction, makes a small recoil, then
 * flies to the destination while shrinking. At the end it calls AddCurrency and destroys itself.
 * MoveToTarget can be called at any time to restart the flight toward another object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class CoinScript : MonoBehaviour
{
    [SerializeField]private float startExpendForce;

    public GameObject target;
    [SerializeField] private float resizeTime = 0.5f;
    public int value = 10;
    [SerializeField] private float moveTime = 0.5f;
    [SerializeField] private float shrinkTime = 0.5f;


    // Start is called before the first frame update
    private void Start()
    {
        // With no target, the coin heads for the currency display instead.
        if (target == null)
            StartCoroutine(MoveToCoinContainer());
        else
            MoveToTarget(target);
    }

    // Update is called once per frame
    void Update()
    {
           
    }
    private IEnumerator MoveToCoinContainer()
    {
        yield return new WaitForSeconds(0.01f);
        // target is checked again after the wait, so one that is set or changed during that time
        // still redirects the coin.
        if (target != null)
            MoveToTarget(target);
        else
        {
            gameObject.transform.localScale = Vector3.zero;
            // Each component is in -1..1. For example, randDir (0.5, -1) with startExpendForce 2
            // puts the burst point 1 unit right of and 2 units below the spawn.
            Vector2 randDir = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
            Vector2 startingPos = gameObject.transform.position;
            Vector2 _target = startingPos + randDir * startExpendForce;
            // Over resizeTime, t / resizeTime rises from 0 toward 1 but never reaches it, so full
            // scale is set explicitly once the recoil ends.
            for (float t = 0.0f; t < resizeTime; t += Time.deltaTime)
            {
                gameObject.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t / resizeTime);
                gameObject.transform.position = Vector2.Lerp(startingPos, _target, t / resizeTime);
                yield return null;
            }

            startingPos = gameObject.transform.position;
            // The recoil pulls the coin back 0.1 units against the burst direction over 0.3
            // seconds.
            _target = startingPos - randDir * .1f;
            for (float t = 0.0f; t < 0.3f; t += Time.deltaTime)
            {
                gameObject.transform.position = Vector2.Lerp(startingPos, _target, t / 0.3f);

                yield return null;
            }
            gameObject.transform.localScale = Vector3.one;

            // The destination is read only once, so if the currency display moves during the
            // flight, the coin still lands on the old spot.
            _target = PlayerInfo.instance.gameplayCurrencyObj.transform.position;
            startingPos = gameObject.transform.position;

            yield return new WaitForEndOfFrame();
            for (float t = 0.0f; t < moveTime; t += Time.deltaTime)
            {
                gameObject.transform.position = Vector2.Lerp(startingPos, _target, t / moveTime);
                // The Vector2 result converts to a Vector3 with z set to 0, so the coin shrinks
                // from full size to nothing as it arrives.
                gameObject.transform.localScale = Vector2.Lerp(Vector2.one, Vector2.zero, t / moveTime);

                yield return null;
            }
            Debug.Log("Add 10 Coins !");
            PlayerInfo.instance.AddCurrency(value);
            Destroy(gameObject);
        }
        
    }
    public void MoveToTarget(GameObject _target)
    {
        // StopAllCoroutines cancels a running MoveToCoinContainer or an earlier
        // MoveToTargetRoutine, so a redirected coin runs only one flight and credits its value
        // once.
        StopAllCoroutines();
        StartCoroutine(MoveToTargetRoutine(_target));
    }
    private IEnumerator MoveToTargetRoutine(GameObject _target)
    {
        gameObject.transform.localScale = Vector3.zero;
        Vector2 randDir = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        Vector2 startingPos = gameObject.transform.position;
        Vector2 target = startingPos + randDir * startExpendForce;
        for(float t = 0.0f; t < resizeTime; t += Time.deltaTime)
        {
            gameObject.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t / resizeTime);
            gameObject.transform.position = Vector2.Lerp(startingPos,target, t/resizeTime);
           yield return null;
        }

        startingPos = gameObject.transform.position;
        target = startingPos - randDir * .1f;
        for (float t = 0.0f; t < 0.3f; t += Time.deltaTime)
        {
            gameObject.transform.position = Vector2.Lerp(startingPos, target, t / 0.3f);
           
            yield return null;
        }
        gameObject.transform.localScale =  Vector3.one;

        // The target's position is read only here, so the GameObject must still exist when the
        // recoil ends.
        target = _target.transform.position;
        startingPos = gameObject.transform.position;

        yield return new WaitForEndOfFrame();
        for (float t = 0.0f; t < moveTime; t += Time.deltaTime)
        {
            gameObject.transform.position = Vector2.Lerp(startingPos, target, t / moveTime);
            gameObject.transform.localScale = Vector2.Lerp(Vector2.one, Vector2.zero, t / moveTime);

            yield return null;
        }
        Debug.Log("Add 10 Coins !");
        PlayerInfo.instance.AddCurrency(value);
        Destroy(gameObject);
    }
}
