/*
 * Lays out the battle report's resource rows (gold, jade, exp, friend, exploit and power) for the
 * current match state and invade mode, then fills their value labels from the invade mission.
 * OnEnable calls ResetResourceTrans, which maps the state and mode pair to a layout index for
 * SetTrans. SetTrans resizes the background, hides some rows and moves the remaining rows into the
 * vacated slots before it writes all six values.
 */
using UnityEngine;
public class GUIReportResource : MonoBehaviour {
	
    public Transform GoldTrans;
    public Transform JadeTrans;
    public Transform ExpTrans;
    public Transform FriendTrans;
    public Transform ExploitTrans;
    public Transform PowerTrans;
    public Transform ResourceBack;

	// Use this for initialization
	void Start () 
    {		
	}

	void Update () 
    {		
	}

    private void OnEnable()
    {
        ResetResourceTrans();
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void ResetResourceTrans()
    {
        //停泊战斗
        if (GameData.Invade.GetMatchState() == 34 && GameData.Mission.InvadeMission.GetInvadeMode() == 0)
        {
            // These checks are independent ifs, not else-ifs. If none of them matches, SetTrans is
            // never called, and neither the layout nor the labels are updated.
            SetTrans(5);
        }
        //停泊占领
        if (GameData.Invade.GetMatchState() == 34 && GameData.Mission.InvadeMission.GetInvadeMode() == 2)
        {
            SetTrans(6);
        }        
        //扫荡
        if (GameData.Invade.GetMatchState() == 18)
        {
            SetTrans(5);
        }
        //挑战
        if ((GameData.Invade.GetMatchState() == 50 || GameData.Invade.GetMatchState() == 66) &&
            GameData.Mission.InvadeMission.GetInvadeMode() == 0)
        {
            SetTrans(3);
        }
        //占领
        if ((GameData.Invade.GetMatchState() == 50 || GameData.Invade.GetMatchState() == 66) &&
            GameData.Mission.InvadeMission.GetInvadeMode() == 2)
        {
            SetTrans(4);
        }
        //奇遇战
        if (GameData.Invade.GetMatchState() == 50 && GameData.Mission.InvadeMission.GetInvadeMode() == 1)
        {
            // In mode 1, only state 50 gets a layout; mode 1 with state 66 matches none of these
            // checks.
            SetTrans(4);
        }


    }

    private void SetTrans(int index)
    {
        switch (index)
        {
            //攻城
            case 6:
                // Layout 6 keeps every row visible and only sets the taller 105-unit background.
                ResourceBack.localScale = new Vector3(580, 105, 1);
                break;
            //扫荡
            case 5:
                ResourceBack.localScale = new Vector3(580, 105, 1);
                FriendTrans.gameObject.SetActive(false);
                break;
            //奇遇战
            case 4: 
                ResourceBack.localScale = new Vector3(580, 76, 1);
                // Order matters here. Power and Friend copy the Exp and Exploit positions before
                // those two are moved onto the Gold and Jade slots, so each of these rows shifts
                // up one place.
                PowerTrans.localPosition = ExpTrans.localPosition;
                FriendTrans.localPosition = ExploitTrans.localPosition;
                ExpTrans.localPosition = GoldTrans.localPosition;
                ExploitTrans.localPosition = JadeTrans.localPosition;               
                GoldTrans.gameObject.SetActive(false);
                JadeTrans.gameObject.SetActive(false);
                break;
            //挑战
            case 3:
                // Layout 3 moves Power, Exp and Exploit as layout 4 does, but it hides Friend
                // instead of moving it.
                ResourceBack.localScale = new Vector3(580, 76, 1);                
                PowerTrans.localPosition = ExpTrans.localPosition;
                ExpTrans.localPosition = GoldTrans.localPosition;
                ExploitTrans.localPosition = JadeTrans.localPosition;
                FriendTrans.gameObject.SetActive(false);
                GoldTrans.gameObject.SetActive(false);
                JadeTrans.gameObject.SetActive(false);
                break;                    
        }

        // Labels are written for all six rows, including any rows hidden above.
        GoldTrans.Find("GoldValue").GetComponent<UILabel>().text = GameData.Mission.InvadeMission.GoldValue.ToString();
        JadeTrans.Find("JadeValue").GetComponent<UILabel>().text = GameData.Mission.InvadeMission.JadeValue.ToString();
        ExpTrans.Find("ExpValue").GetComponent<UILabel>().text   = GameData.Mission.InvadeMission.ExpValue.ToString();
        ExploitTrans.Find("ExploitValue").GetComponent<UILabel>().text = GameData.Mission.InvadeMission.ExploitValue.ToString();
        PowerTrans.Find("PowerValue").GetComponent<UILabel>().text = GameData.Mission.InvadeMission.PowerValue.ToString();
        FriendTrans.Find("FriendValue").GetComponent<UILabel>().text = GameData.Mission.InvadeMission.FriendValue.ToString();
    }
}
