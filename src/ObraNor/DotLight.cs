using UnityEngine;

namespace ObraNor
{
    /// <summary>
    /// One light on the wheel's rim; LuckyWheel swaps its sprite between Configs.dotSp off and on.
    /// </summary>
    public class DotLight : MonoBehaviour
    {
        public SpriteRenderer spRend;
    }
}
