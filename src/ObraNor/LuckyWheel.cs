/*
 * Drives a prize wheel: Awake lays out the slices and rim lights at even angles from the Configs
 * prize list, onClickSpinNow spends a free spin or currency, and StartSpin rotates the wheel along
 * an animation curve while slice trigger collisions record which prize it lands on. UIManager then
 * shows the reward, CollectReward counts up and pays coin prizes, and ResetWheel re-enables the
 * buttons. A free spin comes back once a full day has passed since the last one, with a countdown
 * shown until then. Rim lights run as self-restarting coroutines that AnimateWheel stops and
 * replaces, which also stops every other coroutine on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ObraNor
{
    public class LuckyWheel : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake; a second LuckyWheel destroys only its own component. The separate Instance
        /// property below finds one lazily instead.
        /// </summary>
        public static LuckyWheel instance;

        #region Public Variables
        public Transform wheelToRotate;
        public Transform wheelPartsParent;
        public Transform lightsParent;
        public TextMesh spinPrice;
        public TextMesh freeSpinCount;
        public GameObject[] freePaidSpins;
        public const string COINS_COUNT = "COINS_COUNT";
        public const string SPINS_COUNT = "GS_SPINSCOUNT";
        #endregion

        public float freeSpinInMins;

        #region Private Variables
        /// <summary>
        /// Index into Configs.Instance.prizes of the slice last touched by the pointer trigger,
        /// written through SelectedReward.
        /// </summary>
        int _selectReward;
        int _coins;
        /// <summary>
        /// Number of alternating light steps done in the current stationary cycle; reset after each
        /// full sweep.
        /// </summary>
        int count = 0;
        [SerializeField]
        public int _spins;
        [SerializeField]
        WheelSlice[] wheelParts;
        DotLight[] lightObjs;
        public bool spinning = false;
        float anglePerReward;
        float anglePerLight;
        /// <summary>
        /// DateTime.Now ticks of the last free spin used, stored with ES2 under "lastFreeSpinUsed".
        /// </summary>
        ulong lastFreeSpinUsed;
        [SerializeField]
        TextMesh freeSpinText;
        /// <summary>
        /// Index into Configs.Instance.chunkSp for the next slice background, cycled through
        /// CurrSp.
        /// </summary>
        int _currSp = 0;

        Sprite[] dots = new Sprite[2];
        #endregion

        private static LuckyWheel _instance;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
            spinPrice.text = "x" + Configs.Instance.spinTurnCost;
            dots[0] = Configs.Instance.dotSp[0];
            dots[1] = Configs.Instance.dotSp[1];
            spinning = false;
            // Integer division: with 12 prizes this gives 30 degrees per slice.
            anglePerReward = 360 / rewardCount;
            // Slices are matched to prizes by index, so there must be at least rewardCount
            // WheelSlice children.
            wheelParts = wheelPartsParent.GetComponentsInChildren<WheelSlice>();
            for (int i = 0; i < rewardCount; i++)
            {
                // Negative z steps place the slices clockwise, slice i at -i * anglePerReward.
                wheelParts[i].transform.localEulerAngles = new Vector3(0, 0, i * -anglePerReward);
                wheelParts[i].SetBgSprite(Configs.Instance.chunkSp[CurrSp]);
                // CurrSp wraps after 3, so the backgrounds repeat every four slices: slice 5 gets
                // chunkSp[1].
                CurrSp++;
            }
            // Must be assigned before lightCount is read below, because lightCount is
            // lightObjs.Length.
            lightObjs = lightsParent.GetComponentsInChildren<DotLight>();

            anglePerLight = 360 / lightCount;
            for (int i = 0; i < lightCount; i++)
            {
                lightObjs[i].transform.localEulerAngles = new Vector3(0, 0, i * -anglePerLight);
            }
            AnimateWheel(true);
        }

        void Start()
        {
            // Shows the free-spin button object when spins remain and the paid one otherwise, as
            // the Spins setter also does.
            freePaidSpins[0].SetActive(_spins > 0);
            freePaidSpins[1].SetActive(_spins <= 0);
            GameHandler.instance.CheckProgressForWheel();
            // With no saved free-spin time yet, one spin is granted straight away.
            if (ES2.Exists("lastFreeSpinUsed"))
            {
                lastFreeSpinUsed = ES2.Load<ulong>("lastFreeSpinUsed");
            }
            else
            {
                Spins = 1;                
            }
            Refresh();
            if (Spins > 0)
            {
                if (PlayerInfo.instance.playerData.progress.lastLvl > 5)
                {
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            CheckForFreeSpin();

            if (Input.GetKeyDown(KeyCode.S))
            {
                Spins = 1;
            }
        }

        void CheckForFreeSpin()
        {
            // Checked every frame: with no spins left it either grants a spin or updates the
            // countdown label; with spins left it clears the label.
            if (Spins == 0)
            {
                // If the clock reads earlier than the saved time, the else branch grants a spin at
                // once.
                if ((ulong)System.DateTime.Now.Ticks > lastFreeSpinUsed)
                {

                    ulong diff = ((ulong)System.DateTime.Now.Ticks) - lastFreeSpinUsed;
                    ulong seconds = diff / System.TimeSpan.TicksPerSecond;
                    if (Spins < 1)
                    {
                        float secondsPerDay = 24.0f * 3600.0f;
                        // Example: 10 hours after the last free spin, seconds is 36000, so the
                        // countdown branch runs.
                        if (seconds >= secondsPerDay)
                        {
                            GetFreeSpin();
                        }
                        else
                        {
                            if (diff < System.TimeSpan.TicksPerDay)
                            {
                                // The remaining ticks are read as a time of day, so 10 hours
                                // elapsed shows "14:0:0"; the parts are not zero-padded.
                                System.DateTime dt = new System.DateTime(System.TimeSpan.TicksPerDay - (long)diff);
                                string formatedTime = "" + dt.Hour + ":" + dt.Minute + ":" + dt.Second + "";
                                if (Spins < 1)
                                {
                                    freeSpinText.text = formatedTime;
                                    freeSpinText.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                Spins = 1;
                                Debug.LogWarning("Giving A Free Spin :) ");
                            }
                        }
                    }
                }
                else
                {
                    Spins = 1;
                }
            }
            else
            {
                freeSpinText.text = string.Empty;
                freeSpinText.gameObject.SetActive(true);
            }
        }

        public void GetFreeSpin()
        {
            Spins = 1;
        }

        /// <summary>
        /// Pushes each prize's quantity and sprite onto the slice at the same index; needs at least
        /// as many prizes as slices.
        /// </summary>
        internal void Refresh()
        {
            for (int i = 0; i < wheelParts.Length; i++)
            {
                wheelParts[i].SetValues(Configs.Instance.prizes[i].rewardQuantity, Configs.Instance.prizes[i].rewardSprite);
            }
        }

        #region Private Properties

        public int rewardCount
        {
            get { return Configs.Instance.prizes.Length; }
        }

        public int lightCount
        {
            get { return lightObjs.Length; }
        }

        public int Coins
        {
            get
            {
                return _coins;
            }
            set
            {
                _coins = value;
                // The setter also refreshes the coin label in UIManager.
                UIManager.Instance.coinsText.text = Configs.GetValueFormated(_coins);
            }
        }
        public int Spins
        {
            get
            {
                return _spins;
            }
            set
            {
                // Every assignment also updates the spin count label and swaps the free and paid
                // button objects.
                _spins = value;
                freeSpinCount.text = "x" + _spins;
                freePaidSpins[0].SetActive(_spins > 0);
                freePaidSpins[1].SetActive(_spins <= 0);
            }
        }

        public int SelectedReward
        {
            get
            {
                return _selectReward;
            }
            set
            {
                // Clamped to 0 through prizes.Length inclusive.
                _selectReward = Mathf.Clamp(value, 0, Configs.Instance.prizes.Length);
            }
        }

        public int SelectedRewardQ
        {
            get
            {
                return Configs.Instance.prizes[SelectedReward].rewardQuantity;
            }
        }

        public RewardType selectedRewardType
        {
            get
            {
                return Configs.Instance.prizes[SelectedReward].rewardType;
            }
        }
        #endregion
        public int CurrSp
        {
            get { return _currSp; }
            set
            {
                // Any value above 3 goes back to 0, so the index cycles 0, 1, 2, 3, 0.
                _currSp = value > 3 ? 0 : value;
            }
        }
        #region Public Methods

        public void onClickSpinNow()
        {
            // A free spin records the current time, which starts the 24-hour wait in
            // CheckForFreeSpin once Spins reaches 0.
            if (Spins > 0)
            {
                //If Spins Are available Spin For free
                lastFreeSpinUsed = (ulong)System.DateTime.Now.Ticks;
                ES2.Save(lastFreeSpinUsed, "lastFreeSpinUsed");
                Spins--;
                UIManager.Instance.SetBtnz = false;
                StartSpin();
                Dictionary<string, string> eventParameters = new Dictionary<string, string>();
                eventParameters.Add("Gold Before Spin", PlayerInfo.instance.playerData.currency.ToString());
                GameHandler.instance.SendAnalyticsEvent("Free Spin Used", eventParameters);
            }
            else
            {
                // A paid spin costs Configs.Instance.spinTurnCost; with too little currency popup
                // 5 is shown and no spin starts.
                if (PlayerInfo.instance.playerData.currency >= Configs.Instance.spinTurnCost)
                {
                    PlayerInfo.instance.SubtractCurrency(Configs.Instance.spinTurnCost);
                    Dictionary<string, string> eventParameters = new Dictionary<string, string>();
                    eventParameters.Add("No Enough Gold", PlayerInfo.instance.playerData.currency.ToString());
                    GameHandler.instance.SendAnalyticsEvent("Paid Spin Used", eventParameters);
                    UIManager.Instance.SetBtnz = false;
                    StartSpin();
                }
                else
                {
                    UIManager.Instance.ShowPopup(5);
                    Dictionary<string, string> eventParameters = new Dictionary<string, string>();
                    eventParameters.Add("Gold :", PlayerInfo.instance.playerData.currency.ToString());
                    GameHandler.instance.SendAnalyticsEvent("No Spins Clicked", eventParameters);
                    Debug.Log("no_Spins/Coins,_User_Sent_to_shop");
                }
            }
        }

        public int targetToStopOn
        {
            // Read again on each access; gives a whole number from 0 to 11.
            get { return UnityEngine.Random.Range(0, 12); }
        }

        public void StartSpin()
        {
            if (!spinning)
            {

                UIManager.Instance.PlaySfx(2);
                // Example: speedMultiplier 5, target 3 and 30 degrees per slice give 1800 + 90 =
                // 1890 degrees.
                float angle = (360 * Configs.Instance.speedMultiplier) + (targetToStopOn * anglePerReward);
                // Must come before StartCoroutine, because AnimateWheel calls StopAllCoroutines
                // and would end the rotation.
                AnimateWheel(false);
                StartCoroutine(RotateWheel(Configs.Instance.duration, angle));
            }
        }

        IEnumerator RotateWheel(float time, float maxAngle)
        {
            spinning = true;
            float timer = 0.0f;
            float startAngle = wheelToRotate.transform.eulerAngles.z;
            // Rotating by the difference makes the wheel end at the absolute angle passed in, so
            // where it stops depends on the target and not on the previous spin.
            maxAngle -= startAngle;

            while (timer < time)
            {
                //to calculate rotation
                float angle = maxAngle * Configs.Instance.animationCurve.Evaluate(timer / time);
                wheelToRotate.transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }
            // Snaps to the exact end angle, which the last frame may not reach.
            wheelToRotate.transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
            // spinning stays true after this; only ResetWheel clears it.
            UIManager.Instance.ShowReward();
        }


        public void CollectReward()
        {

            // Only coin rewards pay out here. Example: currency 100 and a 50-coin slice count the
            // label from 100 to 150, then add 50.
            if (selectedRewardType == RewardType.Coin)
            {
                StartCoroutine(CustomCoinIncrementCoroutine(UIManager.Instance.coinsText, PlayerInfo.instance.playerData.currency + SelectedRewardQ, PlayerInfo.instance.playerData.currency));
                Dictionary<string, string> eventParameters = new Dictionary<string, string>();
                GameHandler.instance.SendAnalyticsEvent("Wheel Reward : " + SelectedRewardQ.ToString(), eventParameters);
            }
        }

        public void ResetWheel()
        {
            // AnimateWheel stops all coroutines on this component, including a coin count-up from
            // CollectReward that has not yet reached AddCurrency.
            AnimateWheel(true);
            spinning = false;
            UIManager.Instance.SetBtnz = true;
            SelectedReward = 0;
        }

        /// <summary>
        /// Counts a legacy Text label from startingValue to targetValue over 1.2 seconds, one frame
        /// per step, then closes the win window.
        /// </summary>
        IEnumerator IncrementCoroutine(Text l, int targetValue, int startingValue = 0)
        {
            float time = 0.0f;
            l.text = startingValue.ToString();
            float incrementTime = 1.2f;
            while (time < incrementTime)
            {
                yield return null;
                time += Time.deltaTime;
                float factor = time / incrementTime;
                l.text = Configs.GetValueFormated((int)Mathf.Lerp(startingValue, targetValue, factor));
            }
            l.text = Configs.GetValueFormated(targetValue);
            UIManager.Instance.CloseWin();
            yield break;
        }

        /// <summary>
        /// Sets the final value and closes the win window at once, without any animation.
        /// </summary>
        IEnumerator IncrementCoroutine(TextMeshProUGUI l, int targetValue, int startingValue = 0)
        {
            l.text = targetValue.ToString();
            UIManager.Instance.CloseWin();
            yield break;
        }

        IEnumerator CustomCoinIncrementCoroutine(TextMeshProUGUI l, int targetValue, int startingValue = 0)
        {
            Debug.Log("TargetValue : " + targetValue + " Starting Value : " + startingValue);
            float time = 0.0f;
            l.text = startingValue.ToString();
            float incrementTime = 1.2f;
            while (time < incrementTime)
            {
                yield return null;
                time += Time.deltaTime;
                float factor = time / incrementTime;
                l.text = Configs.GetValueFormated((int)Mathf.Lerp(startingValue, targetValue, factor));
            }
            l.text = targetValue.ToString();
            UIManager.Instance.CloseWin();
            // Pays the difference between target and start, which for CollectReward is the prize
            // quantity.
            PlayerInfo.instance.AddCurrency(targetValue - startingValue);
            yield break;
        }

        #endregion


        internal void HitStart(SpriteRenderer sp)
        {
        }

        #region!--Light Animations--

        #region PublicMethods
        public void AnimateWheel(bool playAnim)
        {
            // Ends every running light chaser and stationary loop before new ones start; otherwise
            // they would run side by side.
            StopAllCoroutines();
            foreach (DotLight o in lightObjs)
            {
                o.spRend.sprite = dots[0];
            }
            if (playAnim)
            {
                StartCoroutine(PlayAnimationWhenStationary(dots[0], dots[1]));
            }
            else
            {
                // Three chasers spaced 10 lights apart run around the rim together.
                StartCoroutine(LightAnimDuringSpinning(0));
                StartCoroutine(LightAnimDuringSpinning(10));
                StartCoroutine(LightAnimDuringSpinning(20));
            }
        }

        #endregion

        #region PrivateMethods
        /// <summary>
        /// Lights even and odd positions in turn every 0.2 seconds; the random limit is drawn again
        /// on each step.
        /// </summary>
        IEnumerator PlayAnimationWhenStationary(Sprite sp1, Sprite sp2)
        {
            yield return new WaitForSeconds(0.2f);
            count++;
            {
                for (int i = 0; i < lightObjs.Length; i++)
                {
                    lightObjs[i].spRend.sprite = i % 2 == 0 ? sp1 : sp2;
                }
            }
            if (count < UnityEngine.Random.Range(10, 30))
            {
                StartCoroutine(PlayAnimationWhenStationary(sp2, sp1));
            }
            else
            {
                StartCoroutine(SymetricLightMovement(0));
            }
        }


        IEnumerator LightAnimDuringSpinning(int index)
        {
            yield return new WaitForSeconds(0.05f);
            // Each step lights a pair for 0.1 seconds after a 0.05-second wait, then moves two
            // lights on. With 30 lights, index 28 lights 28 and 29, and 30 wraps to 0.
            if (index < lightObjs.Length - 1)
            {
                lightObjs[index].spRend.sprite = dots[1];
                lightObjs[index + 1].spRend.sprite = dots[1];

                yield return new WaitForSeconds(0.1f);
                lightObjs[index].spRend.sprite = dots[0];
                lightObjs[index + 1].spRend.sprite = dots[0];
                StartCoroutine(LightAnimDuringSpinning(index + 2));
            }
            else
            {
                StartCoroutine(LightAnimDuringSpinning(0));
            }
        }

        /// <summary>
        /// Lights one light at a time from 0 to the end, each for 0.05 seconds, then restarts the
        /// alternating pattern with a cleared counter.
        /// </summary>
        IEnumerator SymetricLightMovement(int index)
        {
            if (index >= lightObjs.Length)
            {
                count = 0;
                StartCoroutine(PlayAnimationWhenStationary(dots[0], dots[1]));
            }
            else
            {
                lightObjs[index].spRend.sprite = dots[1];
                yield return new WaitForSeconds(0.05f);
                lightObjs[index].spRend.sprite = dots[0];
                // Waits at least one frame before the next light.
                yield return new WaitForSeconds(0); ;
                StartCoroutine(SymetricLightMovement(index + 1));
            }

        }


        #endregion

        #endregion

        /// <summary>
        /// Spin count is kept in PlayerPrefs across focus changes, while the free-spin time is kept
        /// with ES2.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                Load();
            }
            else
            {
                Save();
            }
        }

        void Load()
        {
            // Defaults to one spin when nothing was saved.
            Spins = PlayerPrefs.GetInt(SPINS_COUNT, 1);
        }
        void Save()
        {
            PlayerPrefs.SetInt(COINS_COUNT, Coins);
            PlayerPrefs.SetInt(SPINS_COUNT, Spins);
            PlayerPrefs.Save();
        }

        public static LuckyWheel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<LuckyWheel>();
                }
                return _instance;
            }
        }
    }
}
