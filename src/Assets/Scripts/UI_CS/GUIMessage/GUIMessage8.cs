/*
 * Shows a short-lived toast whose "{0}", "{1}" and following placeholders are filled from the
 * parameters. A null parameter list is tolerated. Starting a toast destroys every other
 * GUIMessage8 under the same parent. After 2.5 seconds at full opacity, or when Close is clicked,
 * the fade reverses, and the object is destroyed once the fade reaches 0 or whenever it is
 * disabled.
 */
using System;
using UnityEngine;
using System.Collections;

public class GUIMessage8 : GUIMessage {    
    public UILabel m_Message;
    public UISprite m_Background;            
    public TweenAlpha m_TweenAlpha;
    
    public UIButton m_Close;

	void Start() {                
		m_Close.onClick = Close;
		
		System.Collections.ArrayList paramList = GameData.Message.getParamList();
        
        string message = GameData.Message.getMessage().Replace("\\n", "\n");

		for(int i = 0; paramList != null && i < paramList.Count; i ++) {
			// Example: i 1 builds the pattern \{1\}, which matches the literal "{1}". Every
			// occurrence is replaced, so one parameter can appear several times.
			string pattern = "\\{" + i + "\\}";
			message = System.Text.RegularExpressions.Regex.Replace(message,pattern,paramList[i].ToString());
		}
		
		m_Message.text = message;
        
        m_TweenAlpha.onFinished = FinishFade;
        m_TweenAlpha.Toggle();
        
        Vector3 scale = m_Background.transform.localScale;

        scale.y += (m_Message.relativeSize.y - 1)*20;        
        m_Background.transform.localScale = scale;

        GUIMessage8[] messages = this.transform.parent.GetComponentsInChildren<GUIMessage8>();
        
        for(int i=0;i<messages.Length;i++) {
            if(messages[i] == this) continue;
            
            messages[i].DeleteSelf();
        }
    }
    
    /// <summary>
    /// Disabling the toast, for example by deactivating a parent, destroys it instead of leaving it
    /// to resume later.
    /// </summary>
    void OnDisable() {
        DeleteSelf();
    }
    float _AliveTimer = 0f;
    float _AliveTime = 2.5f;
    void Update() {
      if(_AliveTime != 0) {
        _AliveTimer += Time.deltaTime;                        
        if(_AliveTimer >= _AliveTime && m_TweenAlpha.tweenFactor == 1) {          
            KillSelf();
        }
      }
    }
    
    void FinishFade(UITweener tween) {                        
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
    
    /// <summary>
    /// Runs once: the 0 check blocks a second toggle that would fade the toast back in.
    /// </summary>
    public void KillSelf() {        
        if(_AliveTime == 0) return;
        
        _AliveTime = 0;
        m_TweenAlpha.Toggle();
    }
}
