/*
 * Shows an intro text with the player's nickname in place of XXX and fades its panel in on play.
 * Clicks do nothing until the lock time has passed in real time; then the skip label appears, a
 * click fades the panel out, and the tick stops the story once the alpha reaches zero.
 */
using UnityEngine;

public class Story_Intrada : Story_Base 
{
	public UILabel _InfoLabel;
	public UIButton _InfoButton;
	public TweenAlpha _InfoPanel;
	public UILabel _SkipLabel;

	private string _InfoText;
	private float _StartTime;
	private bool _bSkip;
	private bool _bStop;

	protected override void onCreate()
	{
		_InfoButton.onClick = FinishIntrada;

		_InfoPanel.GetComponent<UIPanel>().alpha = 0.0f;
	}

	protected override void onPlay()
	{
		Story_IntradaInfo info = _StoryInfo as Story_IntradaInfo;

		_InfoText = info.info;

		_InfoText = _InfoText.Replace("XXX", GameData.UserInfo.getString(GDUserInfo.IDX_nickname));

		_InfoLabel.text = _InfoText;

		_StartTime = Time.realtimeSinceStartup;
		_SkipLabel.gameObject.SetActive(false);

		_bSkip = false;
		_bStop = false;

		_InfoPanel.Play(true);
	}

	public override void onTick()
	{
		if (_bSkip == false)
		{
			Story_IntradaInfo info = _StoryInfo as Story_IntradaInfo;

			if(Time.realtimeSinceStartup - _StartTime > info.lock_time)
			{
				_SkipLabel.gameObject.SetActive(true);
				_bSkip = true;
			}
		}
		else
		{
			// _bStop keeps Stop from being called again on later ticks.
			if(_InfoPanel.alpha <= 0.0f && _bStop == false)
			{
				_bStop = true;
				Stop();
			}
		}
	}

	protected override void onStop()
	{
	
	}

	void FinishIntrada(object arg)
	{
		if(_bSkip == true)
		{
			_InfoPanel.Play(false);
		}
	}
}
