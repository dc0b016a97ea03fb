/*
 * Computes and animates the score screen shown after a battle. OnEnable fills every label and
 * grade sprite through RefreshScore, then starts a chain of tween callbacks. The form tween ends
 * in Apear0, each score unit's slide-in ends in the next Apear step, and the final-score scale
 * ends in Apear5, which enables the confirm button. The grade helpers map ratios to the five
 * sprite names in scoreList, and getTotalIcon also stores a letter grade on the copy mission.
 * Confirm opens GUIBattleReport.
 */
using UnityEngine;

public class GUIBattleScore : MonoBehaviour
{
	public GameObject[] m_ScoreUnit;
	public GameObject m_FinalScore;
	public GameObject m_Confirm;
	
	public UIButton m_Dap;
	public TweenAlpha m_Form;
	
	public UILabel[] m_ScoreList;
	public UISprite[] m_ScoreIcon;
	public AudioClip m_ScoreAudio;
	public AudioClip m_TotalAudio;
	public GameObject[] m_ScoreEffect;
	
	/// <summary>
	/// Product of the time, kill and destroy factors; it starts as the time ratio and is multiplied
	/// further only in copy mode.
	/// </summary>
	private float _TotalScore;
	private string[] scoreList = {"UI_jiangli_s", "UI_jiangli_A", "UI_jiangli_B", "UI_jiangli_C", "UI_jiangli_D"};
	
	void Start()
	{
	}
	
	void OnEnable()
	{
		RefreshScore();
		
		m_Form.onFinished = Apear0;
		m_Dap.onClick = Confirm;
		
		// Stays disabled until Apear5, so the player cannot confirm before the whole animation has
		// played.
		m_Dap.isEnabled = false;
		
		m_Form.Toggle();
		
		// Each of the first four effects hides itself after its one-shot animation, because it
		// passes its own object to HideSelf.
		for(int i=0;i<4;++i)
		{
			m_ScoreEffect[i].GetComponent<UISpriteAnimation>().onEndPlayOnce = HideSelf;
			m_ScoreEffect[i].GetComponent<UISpriteAnimation>().onEndPlayOnceArg = m_ScoreEffect[i];
		}
		
	}
	
	void Confirm(object arg)
	{
        GUISystem.Open("GUIBattleReport", delegate(GameObject ui) { });
	}
	
	void Apear0(object arg)
	{
		m_ScoreUnit[0].GetComponent<TweenPosition>().onFinished=Apear1;
		m_ScoreUnit[0].SetActive(true);
	}
	
	void Apear1(object arg)
	{
		NGUITools.PlaySound(m_ScoreAudio, GameData.Config.getUIVolume());
		m_ScoreEffect[0].SetActive(true);
		m_ScoreUnit[0].transform.FindChild("Score").gameObject.SetActive(true);
		m_ScoreUnit[1].GetComponent<TweenPosition>().onFinished=Apear2;
		m_ScoreUnit[1].SetActive(true);
	}
	
	void Apear2(object arg)
	{
		NGUITools.PlaySound(m_ScoreAudio, GameData.Config.getUIVolume());
		m_ScoreEffect[1].SetActive(true);
		m_ScoreUnit[1].transform.FindChild("Score").gameObject.SetActive(true);
		m_ScoreUnit[2].GetComponent<TweenPosition>().onFinished=Apear3;
		m_ScoreUnit[2].SetActive(true);
	}
	
	void Apear3(object arg)
	{
		NGUITools.PlaySound(m_ScoreAudio, GameData.Config.getUIVolume());
		m_ScoreEffect[2].SetActive(true);
		m_ScoreUnit[2].transform.FindChild("Score").gameObject.SetActive(true);
		m_ScoreUnit[3].GetComponent<TweenPosition>().onFinished=Apear4;
		m_ScoreUnit[3].SetActive(true);
	}
	
	void Apear4(object arg)
	{
		m_FinalScore.transform.FindChild("Sprite").GetComponent<TweenScale>().onFinished=Apear5;
		m_FinalScore.SetActive(true);
	}
	
	void Apear5(object arg)
	{
		NGUITools.PlaySound(m_TotalAudio, GameData.Config.getUIVolume());
		m_ScoreEffect[3].SetActive(true);
		m_Dap.isEnabled = true;
		m_Confirm.SetActive(true);
	}
	
	void HideSelf(object arg)
	{
		GameObject sprite = (GameObject)arg;
		sprite.SetActive(false);
	}
	
	void RefreshScore()
	{		
		DBCItem temp_tree = DBCManager.getDBC("Copy");
		float Score=0;
		
		int fightTime = GameData.Mission.CopyMission.fightTime;
		
		// Formats zero-padded minutes and seconds, e.g. fightTime 125 gives "02:" and then "05",
		// so "02:05".
		m_ScoreList[0].text = "0"+(fightTime/60).ToString()+":";
		if(fightTime%60 < 10)
		{
			m_ScoreList[0].text += "0"+(fightTime%60).ToString();
		}
		else
			m_ScoreList[0].text += (fightTime%60).ToString();
		
		Score = GameData.Mission.CopyMission.getCoolTime() / GameData.Copy.GetMissionTime();
		_TotalScore = Score;
		m_ScoreIcon[0].spriteName=getTimeIcon(Score);
		
		if(GameData.Invade.battleMode != GDInvade.modeCopy)
		{
			m_ScoreList[1].text = GameData.Mission.InvadeMission.getKillPopu().ToString();
			m_ScoreList[2].text = GameData.Mission.InvadeMission.getDestroyRate().ToString()+"%";
		}
		else
		{
			// Kill ratio is kills per thrown unit, with the divisor forced to at least 1 so zero
			// throws cannot divide by zero; e.g. 7 kills over 2 throws is 3.5, floored to two
			// decimals and shown as "3.5".
			Score = GameData.Mission.CopyMission.getThrowPopu();
			if(Score<=0) Score = 1;
			Score = (float)GameData.Mission.CopyMission.getKillPopu()/Score;
			m_ScoreList[1].text = (Mathf.FloorToInt(Score*100)/100.0f).ToString();
			_TotalScore *= Score;
			m_ScoreIcon[1].spriteName=getKillIcon(Score);

			m_ScoreList[2].text = GameData.Mission.CopyMission.getDestroyRate().ToString()+"%";
			Score = (float)GameData.Mission.CopyMission.getDestroyRate()/100;
			// A destroy rate of 90% becomes 0.9 and contributes 0.9 * 5 = 4.5; with time ratio 0.8
			// and kill ratio 3.5 the total is 0.8 * 3.5 * 4.5 = 12.6.
			_TotalScore *= Score*5;
			m_ScoreIcon[2].spriteName=getDestroyIcon(Score);
		}
		
		int scoreBase=0;
		scoreBase = temp_tree.findValue("base_score", "id", GameData.Copy.GetCopyID().ToString()).intVal();
		// The shown total is the product times the copy's base_score, floored; 12.6 with a base of
		// 100 shows 1260, and getTotalIcon grades 12.6 as S.
		m_ScoreList[3].text=Mathf.FloorToInt(_TotalScore*scoreBase).ToString();
		m_ScoreIcon[3].spriteName=getTotalIcon(_TotalScore);
	}
	
	string getTimeIcon(float f)
	{
		if(f >= 0.7f) 
			return scoreList[0];
		else if(f >= 0.6f) 
			return scoreList[1];
		else if(f >= 0.4f) 
			return scoreList[2];
		else if(f >= 0.2f) 
			return scoreList[3];
		else
			return scoreList[4];
	}
	
	string getKillIcon(float f)
	{
		if(f >= 3.5f) 
			return scoreList[0];
		else if(f >= 3.0f) 
			return scoreList[1];
		else if(f >= 2.5f) 
			return scoreList[2];
		else if(f >= 2.0f) 
			return scoreList[3];
		else
			return scoreList[4];
	}
	
	string getDestroyIcon(float f)
	{
		if(f >= 0.95f) 
			return scoreList[0];
		else if(f >= 0.85f) 
			return scoreList[1];
		else if(f >= 0.7f) 
			return scoreList[2];
		else if(f >= 0.5f) 
			return scoreList[3];
		else
			return scoreList[4];
	}
	
	string getTotalIcon(float f)
	{
		if(f >= 8.4f) {
			GameData.Mission.CopyMission.copyVolation="S";
			return scoreList[0];
		}
		else if(f >= 7.0f*1.05f) {
			GameData.Mission.CopyMission.copyVolation="A";
			return scoreList[1];
		}
		else if(f >= 7.0f*0.5f) {
			GameData.Mission.CopyMission.copyVolation="B";
			return scoreList[2];
		}
		else if(f >= 0.5f) {
			GameData.Mission.CopyMission.copyVolation="C";
			return scoreList[3];
		}
		else{
			GameData.Mission.CopyMission.copyVolation="D";
			return scoreList[4];
		}
	}

	void Update()
	{

	}
}
