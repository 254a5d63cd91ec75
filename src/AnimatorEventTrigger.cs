using UnityEngine;

public class AnimatorEventTrigger : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private string boolName;
    [SerializeField]
    private bool boolState;

    [SerializeField]
    private bool triggerOnStart;

    // Start is called before the first frame update
    void Start()
    {
        // The bool is applied only when triggerOnStart is set, and only once, at Start.
        if(triggerOnStart)
        {
            anim.SetBool(boolName, boolState);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
