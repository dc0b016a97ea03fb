/*
 * Shows an award popup: on Awake it fills the reward slots from whichever pending award
 * GameData.Event holds, then plays a scale tween, a fade and a sound. Closing plays both tweens in
 * reverse, and the window destroys itself only when the reversed scale tween ends.
 */
using UnityEngine;

public class GUIEventAward : MonoBehaviour
{
	public AudioClip m_AudioGet;
	public GUIRewardItem[] m_Items;
	
	public UIButton m_Close;
	public Transform m_TweenWindow;
	public Transform m_TweenEffect;
	
	public TweenScale m_ScaleWindow;
	public TweenAlpha m_AlphaEffect;

	public void Awake()
	{
		m_Close.onClick += Close;
		m_ScaleWindow.onFinished = DiableSelf;
		// awardData takes priority over awardItem, and each is nulled after use so the same award
		// is not shown again.
		if(GameData.Event.awardData!=null)
		{
			SetData(GameData.Event.awardData);
			GameData.Event.awardData = null;
		}
		else if(GameData.Event.awardItem!=null)
		{
			SetData(GameData.Event.awardItem);
			GameData.Event.awardItem = null;
		}
	}
	
	public void SetData(string[] data)
	{
		// data must hold at least one entry per slot.
		for(int i=0;i<m_Items.Length;++i)
		{
			m_Items[i].SetData(data[i]);
		}
		ResetTween();
	}
	
	public void SetData(Item[] item)
	{
		for(int i=0;i<m_Items.Length;++i)
		{
			m_Items[i].gameObject.SetActive(false);
		}
		
		// Only the first item.Length slots are shown again, and item must not be longer than
		// m_Items.
		for(int i=0;i<item.Length;++i)
		{
			m_Items[i].gameObject.SetActive(true);
			m_Items[i].SetItem(item[i]);
		}
		
		ResetTween();
	}
	
	public void SetData(int pos,int[] data)
	{
		if(pos > 2 || pos < 0)
		{
			return;
		}

		m_Items[pos].SetData(data);
		ResetTween();
	}
	
	private void ResetTween()
	{
		m_ScaleWindow.Play(true);
		m_AlphaEffect.Play(true);
		NGUITools.PlaySound(m_AudioGet, GameData.Config.getUIVolume());
	}

	private void Close(object arg)
	{
		m_ScaleWindow.Play(false);
		m_AlphaEffect.Play(false);
	}
	
	private void DiableSelf(UITweener tweener)
	{
		// onFinished fires at the end of both directions, and a factor of 0 means the reverse run
		// started by Close has ended.
		if(tweener.tweenFactor==0f)
		{
			Destroy(gameObject);
		}
	}
}
