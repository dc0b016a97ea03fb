/*
 * Shake reward popup. On Awake it reads the jade amount and item from the event's stored reward
 * args and shows them. It then replays the window and effect tweens and plays the pickup sound;
 * the close button destroys the popup.
 */
using UnityEngine;
using System.Collections;

public class GUIEvent_Shake_Award : MonoBehaviour
{
	public	AudioClip			m_AudioGet;
	public	UILabel				m_JadeGet;
	public	UISprite			m_JadeIcon;
	public	Transform			m_Item;
	public	UIButton			m_Close;
	public	Transform			m_TweenWindow;
	public	Transform			m_TweenEffect;
	
	_ItemInfo					_Item;
	
	void Awake()
	{
		m_JadeIcon.spriteNameEx							= GameData.GetResourceIcon(2);
		m_Close.onClick 								= CloseSelf;
		// Built without a bag; the item slot is filled again on each Set.
		_Item											= new GUIEvent_Shake_Award._ItemInfo(m_Item,null);
		ArrayList args = GameData.Event.shakeRewardArgs;
		Set((int)args[0],(Item)args[1]);
	}

	void CloseSelf(object arg)
	{
		Destroy(gameObject);
	}
	
	public void Set(int jadeGet,Item itemGet)
	{
		m_JadeGet.text		= jadeGet.ToString();
		// A null item hides the item's parent container, so only the jade shows.
		if(itemGet != null)
		{
			m_Item.parent.gameObject.SetActive(true);
			_Item.reset(itemGet);	
		}
		else
		{
			m_Item.parent.gameObject.SetActive(false);
		}
		
		// Resetting and re-enabling every tweener restarts the entrance animations on each Set
		// call.
		UITweener[] tweeners = m_TweenWindow.GetComponents<UITweener>();
		for(int i = 0 ; i < tweeners.Length ; i++)
		{
			tweeners[i].Reset();
			tweeners[i].enabled				= true;
		}
		tweeners = m_TweenEffect.GetComponents<UITweener>();
		for(int i = 0 ; i < tweeners.Length ; i++)
		{
			tweeners[i].Reset();
			tweeners[i].enabled				= true;
		}
		
		NGUITools.PlaySound(m_AudioGet, GameData.Config.getUIVolume());
	}
	
	/// <summary>
	/// Bag item view that also writes the stack count, as "x"+tile, into the suffix label.
	/// </summary>
	class _ItemInfo : GUIBagBase._BagItem
	{
		public _ItemInfo(Transform trans,GUIBagBase bag) : base(trans,bag){}
		public override void reset(Item item)
		{
			base.reset(item);
			subfix.text = "x"+item.tile.ToString();
		}
	}
	
}
