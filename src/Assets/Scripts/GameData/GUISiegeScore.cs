/*
 * Shows siege results from GameData.Mission.LeagueSiege each time the panel is enabled, fading it
 * in with _Tween. _Confirm is revealed once tickTime passes two seconds, and _Return goes back
 * through GUISystem.
 */
using UnityEngine;

public class GUISiegeScore : MonoBehaviour {

    public UILabel _ArmPower;
    public UILabel _Contribute;
    public UILabel _DestroyRate;
    public UILabel _BuildDefend;

    public TweenAlpha _Tween;

    public GameObject _Confirm;

    public UIButton _Return;

    float tickTime = 0f;
    bool isBegin = false;

    void Start()
    {
        _Return.onClick = Return;
    }
    void OnEnable()
    {
        isBegin = true;
        RefreshScore();
        _Tween.Play(true);
    }

    void Update()
    {
        tickTime += Time.deltaTime;

        // tickTime is only ever added to, so after 2 seconds _Confirm is set active again on every
        // frame.
        if (tickTime > 2.0f)
        {
            _Confirm.SetActive(true);
        }
    }

    void RefreshScore()
    {
        _DestroyRate.text = GameData.Mission.LeagueSiege.getDestroyRate().ToString()+"%";
        _Contribute.text = GameData.Mission.LeagueSiege.GetContribute().ToString();
        // Arm power and building defence are shown with a leading minus, so 350 becomes "-350".
        _ArmPower.text = "-" + GameData.Mission.LeagueSiege.GetArmPower().ToString();
        _BuildDefend.text = "-" + GameData.Mission.LeagueSiege.GetBuildDefend().ToString();
    }

    void Return(object arg)
    {
        GUISystem.Return();
    }
}
