using UnityEngine;

public class SpinBtnScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnMouseDown()
    {
        Debug.Log("Spinning From Script");
        // StartSpin ignores calls while spinning, but onClickSpinNow would already have used a
        // spin or charged gold.
        if(!ObraNor.LuckyWheel.instance.spinning)
            ObraNor.LuckyWheel.instance.onClickSpinNow();
    }
}
