/*
 * Shows the current speaker message and destroys any other GUISpeaker under the same parent, so
 * only the newest one stays.
 */
using UnityEngine;

public class GUISpeaker : MonoBehaviour
{
	public UILabel m_Msg;

	private void Start()
	{
		m_Msg.text = GameData.Chat.speakerMsg;
		GUISpeaker[] componentsInChildren = base.transform.parent.GetComponentsInChildren<GUISpeaker>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (!(componentsInChildren[i] == this))
			{
				Object.Destroy(componentsInChildren[i].gameObject);
			}
		}
	}

	private void DestroySelf()
	{
		Object.Destroy(base.gameObject);
	}
}
