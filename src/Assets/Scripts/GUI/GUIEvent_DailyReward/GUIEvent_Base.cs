/*
 * Base for event panels that fade through a TweenAlpha on the same object. Awake plays the fade
 * backwards to start hidden, and DisableSelf deactivates the object once a fade ends fully
 * transparent. Open and Close show or hide the selection animation, play the fade, call the
 * subclass hook and update the open flag, which subclasses read through isOpen.
 */
using UnityEngine;

public abstract class GUIEvent_Base : MonoBehaviour {
	public UISpriteAnimation	m_Select;
	
	// Use this for initialization
	void Awake () {
		_EventPanel = GetComponent<TweenAlpha>();
		_EventPanel.onFinished = DisableSelf;
		_EventPanel.Play(false);
		onCreate();
		_IsOpen				= false;
	}
	
	// Update is called once per frame
	void Update () {
		onTick();
	}
	
	public void		Open()
	{
		m_Select.gameObject.SetActive(true);
		_EventPanel.Play(true);
		onOpen();
		_IsOpen				= true;
	}
	
	public void		Close()
	{
		m_Select.gameObject.SetActive(false);
		_EventPanel.Play(false);
		onClose();
		_IsOpen				= false;
	}
	
	protected bool isOpen()
	{
		return _IsOpen;
	}
	
	private TweenAlpha	_EventPanel;
	private bool		_IsOpen;
	protected void DisableSelf(UITweener tweener)
	{
		// A factor of 0 means a fade-out finished, so the object is deactivated only then.
		if (tweener.tweenFactor == 0)
		{
			gameObject.SetActive(false);
		}
	}
	
	protected abstract void onCreate();
	protected abstract void onDestroy();
	protected abstract void onOpen();
	protected abstract void onClose();
	protected abstract void onTick();
	
	void OnDestroy () {
		onDestroy();
	}
}
