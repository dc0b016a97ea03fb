/*
 * Shows a popup for changing a league member's role. Awake binds the close and option buttons and
 * then fills the popup from GameData.League.opInfo. SetInfo hides the option that matches the
 * member's current job, and also option 0 when the viewer's own job is 90. It then stacks the
 * visible buttons around the center. Action sends the chosen job and destroys the popup.
 */
using UnityEngine;
public class GUILeagueSetRole : MonoBehaviour
{
	public UIButton m_Close;
	public UIButton[] m_OPs;

	LeagueMemberInfo _Info;

	void Awake()
	{
		m_Close.onClick = Close;
		for (int i = 0; i < m_OPs.Length; i++)
		{
			m_OPs[i].onClick = this.Action;
			m_OPs[i].onClickArg = i;
		}
		SetInfo(GameData.League.Manager.myJob, GameData.League.opInfo);
	}

	void Action(object arg)
	{
		// Button index 0 maps to job 90, index 1 to job 80, and index 2 to job 10.
		int job = 0;
		switch ((int)arg)
		{
			case 0:
				job = 90;
				break;
			case 1:
				job = 80;
				break;
			case 2:
				job = 10;
				break;
		}
		GameData.League.Manager.RequestSetRole(_Info.uid, job);

		Close(0);
	}

	public void SetInfo(int myjob, LeagueMemberInfo info)
	{
		if (info == null)
			return;
		base.gameObject.SetActive(true);
		_Info = info;
		for (int i = 0; i < m_OPs.Length; i++)
		{
			m_OPs[i].gameObject.SetActive(true);
		}

		int count = m_OPs.Length;
		switch (info.job)
		{
			case 90:
				count--;
				m_OPs[0].gameObject.SetActive(false);
				break;
			case 80:
				count--;
				m_OPs[1].gameObject.SetActive(false);
				break;
			case 10:
				count--;
				m_OPs[2].gameObject.SetActive(false);
				break;
		}

		if (myjob == 90)
		{
			if (m_OPs[0].gameObject.activeSelf)
				count--;
			m_OPs[0].gameObject.SetActive(false);
		}

		int count1 = 0;
		for (int i = 0; i < m_OPs.Length; i++)
		{
			if(!m_OPs[i].gameObject.activeSelf)
				continue;
			// Buttons are spaced 56 apart around y=0. With count 2 they sit at 28 and -28; with
			// count 3 they sit at 56, 0 and -56.
			m_OPs[i].transform.localPosition = new Vector3(0f, 28f * (count - 1) - 56f * count1, 0f);

			count1++;
		}

	}

	void Close(object arg)
	{
		Destroy(this.gameObject);
	}
}
