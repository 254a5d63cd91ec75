/*
 * At startup, adjusts this object only when the device model string contains modelName. Each
 * change has its own toggle: one overwrites a RectTransform's offsets, the other sets a uniform
 * local scale.
 */
using UnityEngine;

public class CustomScaler : MonoBehaviour
{
    [SerializeField]
    private string modelName;

    [SerializeField]
    [Space(10)]
    private bool changeScale;
    [SerializeField]
    private float scaleTo;

    [SerializeField]
    [Space(10)]
    private bool changeDimensions;
    [SerializeField]
    private float newTop;
    [SerializeField]
    private float newBot;
    [SerializeField]
    private float newRight;
    [SerializeField]
    private float newLeft;
    // Start is called before the first frame update
    void Start()
    {
        if(SystemInfo.deviceModel.Contains(modelName))
        {
            if(GetComponent<RectTransform>() && changeDimensions)
            {
                RectTransform rect = GetComponent<RectTransform>();
                 
                // offsetMin holds left and bottom and offsetMax holds right and top, so newRight
                // and newTop are offsets from the anchors' upper-right corner.
                rect.offsetMin = new Vector2(newLeft, newBot);
                rect.offsetMax = new Vector2(newRight, newTop);
            }
            if(changeScale)
            {
                transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
