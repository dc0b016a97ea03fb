/*
 * Shows a short-lived toast. "%s" markers are filled from the parameters, the alpha tween is
 * toggled to fade in, and the background's y scale grows with the label's height. Starting a toast
 * destroys every other GUIMessage7 under the same parent, so only the newest remains. After 2.5
 * seconds at full opacity, or when Close is clicked, KillSelf toggles the fade back, and the
 * object is destroyed once the fade reaches 0.
 */
using System;
using UnityEngine;
using System.Collections;

public class GUIMessage7 : GUIMessage {    
    public UILabel m_Message;
    public UISprite m_Background;            
    public TweenAlpha m_TweenAlpha;
    
    public UIButton m_Close;

	void Start() {                
		// Assignment replaces any handler the button already had, instead of adding to it.
		m_Close.onClick = Close;			
		
		System.Collections.ArrayList paramList = GameData.Message.getParamList();
        
        string message = GameData.Message.getMessage();

        message = message.Replace("\\n", "\n");
        
		for(int i=0;i<paramList.Count;i++) {
			int start = message.IndexOf("%s");
						
			if(start == -1) {
                break;
            }
            			
			message = message.Remove(start,2);
			message = message.Insert(start,(string)paramList[i]);	
		}

		m_Message.text = message;
        
        m_TweenAlpha.onFinished = FinishFade;
        m_TweenAlpha.Toggle();
        
        Vector3 scale = m_Background.transform.localScale;

        // Example: a relativeSize.y of 3 adds 40 to the y scale; a value of 1 leaves it unchanged.
        scale.y += (m_Message.relativeSize.y - 1)*20;        
        m_Background.transform.localScale = scale;

        // The search includes this object itself, so the loop skips it and destroys only the
        // others.
        GUIMessage7[] messages = this.transform.parent.GetComponentsInChildren<GUIMessage7>();
        
        for(int i=0;i<messages.Length;i++) {
            if(messages[i] == this) continue;
            
            messages[i].DeleteSelf();
        }
    }
    
    /// <summary>
    /// Setting _AliveTime to 0 marks the toast as already fading out; Update and KillSelf both test
    /// it.
    /// </summary>
    float _AliveTimer = 0;
    float _AliveTime = 2.5f;
    void Update() {
      if(_AliveTime != 0) {
        _AliveTimer += Time.deltaTime;                        
        // Requiring tweenFactor 1 means the fade-in must finish before the fade-out starts.
        if(_AliveTimer >= _AliveTime && m_TweenAlpha.tweenFactor == 1) {          
            KillSelf();
        }
      }
    }
    
    void FinishFade(UITweener tween) {                        
        // Only the reverse fade ends at 0; the fade-in ends at 1 and is ignored here.
        if(tween.tweenFactor == 0) {            
            DeleteSelf();            
        }
    }
    
    public void DeleteSelf() {
        Destroy(gameObject);
    }
    
    void Close(System.Object arg) {
        KillSelf();
    }
    
    public void KillSelf() {        
        // Prevents a second toggle, which would reverse the fade-out back into a fade-in.
        if(_AliveTime == 0) return;
        
        _AliveTime = 0;
        m_TweenAlpha.Toggle();
    }
}
