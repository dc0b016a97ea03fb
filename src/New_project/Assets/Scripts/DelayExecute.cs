/*
 * After m_Delay seconds of enabled time, sends the named message to m_ExcuteObj with this
 * component as the argument. It then stops, or with m_Loop it restarts the countdown; with
 * m_ResetOnEnable, Reset re-arms it on enable.
 */
using UnityEngine;

public class DelayExecute : MonoBehaviour
{
    public GameObject m_ExcuteObj ;
	public float m_Delay = 0.0f ;
	public string m_CallFunction ;
	public bool m_ResetOnEnable = false ;
    public bool m_Loop = false;

	private bool _Enable = true;
	private float _Timer = 0.0f ; 
	
	void OnEnable()
	{	
		if(m_ResetOnEnable)
		{
			Reset() ;
		}
	}
	
	void Update()
	{
		if(!_Enable)
			return;
			
		_Timer += Time.deltaTime ;	
		
		if(_Timer >= m_Delay && m_CallFunction != string.Empty)
		{
			m_ExcuteObj.SendMessage(m_CallFunction, this, SendMessageOptions.DontRequireReceiver);				

			if (m_Loop)
			{
				// Setting the timer to 0 drops any overshoot, so each loop lasts at least m_Delay.
				_Timer = 0;
			}
			else
			{
				_Enable = false ;	
			}
		}
	}
	
	public void Reset()
	{
		_Timer = 0.0f;
		_Enable = true ;
	}
}
