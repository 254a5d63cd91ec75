using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ObraNor
{
    /// <summary>
    /// The wheel screen's UI: coin text, buttons, popups, sounds and the reward window.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public TextMeshProUGUI coinsText;
        // The wheel screen's buttons, disabled while the wheel spins.
        public Button[] btnz;
        public GameObject[] popups;
        public AudioSource sfxSource;
        public AudioClip[] sfx;
        // Reward window; its Collect button calls LuckyWheel.CollectReward.
        public GameObject rewardWin;
        public Image rewardIcon;
        public TextMeshProUGUI rewardText;

        private static UIManager _instance;

        public static UIManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<UIManager>();
                }
                return _instance;
            }
        }

        public bool SetBtnz
        {
            set
            {
                foreach (Button b in btnz)
                {
                    b.interactable = value;
                }
            }
        }

        public void ShowPopup(int i)
        {
            popups[i].SetActive(true);
        }

        public void PlaySfx(int i)
        {
            sfxSource.clip = sfx[i];
            sfxSource.Play();
        }

        /// <summary>
        /// Opens the reward window with the prize of the slice the wheel stopped on.
        /// </summary>
        public void ShowReward()
        {
            Prize prize = Configs.Instance.prizes[LuckyWheel.instance.SelectedReward];
            rewardText.text = Configs.GetValueFormated(prize.rewardQuantity);
            rewardIcon.sprite = prize.rewardSprite;
            rewardWin.SetActive(true);
        }

        /// <summary>
        /// Called when the count-up ends: the only caller of ResetWheel, so the next spin can start.
        /// </summary>
        public void CloseWin()
        {
            rewardWin.SetActive(false);
            LuckyWheel.instance.ResetWheel();
        }
    }
}
