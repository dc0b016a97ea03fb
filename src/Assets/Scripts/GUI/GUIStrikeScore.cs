/*
 * Shows the results of a league strike: destroy rate, gold, provender and contribution. Each
 * enable reloads the values and plays the fade-in. The confirm object appears once the component
 * has been active for more than two seconds, and the return button goes back through GUISystem.
 */
using UnityEngine;

public class GUIStrikeScore : MonoBehaviour
{
	public UILabel _Provender;

	public UILabel _Contribute;

	public UILabel _DestroyRate;

	public UILabel _Gold;

	public UILabel _ProvenderLabel;

	public TweenAlpha _Tween;

	public GameObject _Confirm;

	public UIButton _Return;

	private float tickTime;

	private bool isBegin;

	private void Start()
	{
		_Return.onClick = Return;
	}

	private void OnEnable()
	{
		isBegin = true;
		RefreshScore();
		_Tween.Play(isForward: true);
	}

	private void Update()
	{
		// tickTime builds up only while the component is active and enabled, because Update runs
		// only then.
		tickTime += Time.deltaTime;
		if (tickTime > 2f)
		{
			_Confirm.SetActive(value: true);
		}
	}

	private void RefreshScore()
	{
		_DestroyRate.text = GameData.Mission.LeagueStrike.getDestroyRate() + "%";
		_Gold.text = GameData.Mission.LeagueStrike.GetGold().ToString();
		_Provender.text = GameData.Mission.LeagueStrike.GetProvender().ToString();
		_Contribute.text = GameData.Mission.LeagueStrike.GetContribute().ToString();
		_ProvenderLabel.text = GameData.Mission.LeagueStrike.GetType() + ":";
	}

	private void Return(object arg)
	{
		GUISystem.Return();
	}
}
