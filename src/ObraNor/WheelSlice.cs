/*
 * Shows one prize slice of the wheel: its value text with two shadow copies, its icon and its
 * background sprite. Its sibling index chooses the prize in Configs.Instance.prizes. When its
 * trigger is touched during a spin, it reports that index to the wheel as the selected reward.
 */
using UnityEngine;

namespace ObraNor
{
    public class WheelSlice : MonoBehaviour
    {

        public SpriteRenderer spRend, iconSpRend;
        public TextMesh valueText, valueShadow, valueShadow2;
        int myIndex;
        // Use this for initialization
        void Start()
        {
            // The child order under the slices parent must match the order of the prize list.
            myIndex = transform.GetSiblingIndex();
            valueText.text = Configs.GetValueFormated(Configs.Instance.prizes[myIndex].rewardQuantity);
            valueShadow.text = valueText.text;
            valueShadow.color = Color.black;
            valueShadow2.text = valueText.text;
            iconSpRend.sprite = Configs.Instance.prizes[myIndex].rewardSprite;
        }

        public void SetValues(int quant, Sprite sp)
        {
            valueText.text = Configs.GetValueFormated(quant);
            valueShadow.text = valueText.text;
            valueShadow2.text = valueText.text;
            iconSpRend.sprite = sp;
        }
        public void SetBgSprite(Sprite sp)
        {
            spRend.sprite = sp;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Each trigger entry overwrites the last one, so the slice touched last before the
            // wheel stops decides the reward.
            LuckyWheel.Instance.SelectedReward = myIndex;
        }
    }
}
