using UnityEngine;

public class Story_Dailogue : Story_Base 
{
	public UIStretch m_HeadStretch;
	public GameObject m_DialogueInfo;
	public UISprite m_DialogueSpeeker;
	public UILabel m_DialogueLabel;
	public UIButton m_DialogueBack;

	private int _DialogueIndex;

	protected override void onCreate()
	{
		m_DialogueBack.onClick = NextDialogue;
	}

	protected override void onPlay()
	{
		Story_DialogueInfo info = _StoryInfo as Story_DialogueInfo;

		if (info.getTrackID() >= 0)
		{
			MainProcedure.GetGameLevel().TrackCamera(info.getTrackID());
		}

		_DialogueIndex = 0;
		NextDialogue(0);
	}

	public override void onTick()
	{
		
	}

	protected override void onStop()
	{
		
	}

	void NextDialogue(object arg)
	{
		Story_DialogueInfo info = _StoryInfo as Story_DialogueInfo;

		if (_DialogueIndex >= info.getCount())
		{
			Stop();
		}
		else
		{
			Vector3 vOffset = m_DialogueInfo.transform.localPosition;

			// Flag 0 hides the head and moves the text to x -75; flag 1 shows the head at -204
			// with the text at 0; flag 2 shows it at 204 with the text at -104; any other flag
			// keeps the last layout.
			switch(info.getFlag(_DialogueIndex))
			{
			case 0 :
				m_HeadStretch.gameObject.SetActive(false);
				vOffset.x = -75.0f;
				break;
			case 1:
				m_HeadStretch.gameObject.SetActive(true);
				m_HeadStretch.anchorPoint.x = -204.0f;
				vOffset.x = 0.0f;
				break;
			case 2:
				m_HeadStretch.gameObject.SetActive(true);
				m_HeadStretch.anchorPoint.x = 204.0f;
				vOffset.x = -104.0f;
				break;
			}

			m_DialogueInfo.transform.localPosition = vOffset;
			m_DialogueLabel.text = info.getInfo(_DialogueIndex);

			// The icon name ME is replaced by the player's chosen head icon.
			if(info.getIcon(_DialogueIndex) == "ME")
			{
				m_DialogueSpeeker.GetComponent<UISprite>().spriteNameEx = GameData.HeadIcon[GameData.UserInfo.getInt(GDUserInfo.IDX_icon)];
			}else{
				m_DialogueSpeeker.GetComponent<UISprite>().spriteNameEx = info.getIcon(_DialogueIndex);
			}

		}

		_DialogueIndex++;
	}
}
