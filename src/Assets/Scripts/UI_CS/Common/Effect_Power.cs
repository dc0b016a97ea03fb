/*
 * Animates a power number changing from a start value to an end value. Play restarts a panel fade
 * and an ink fill. When the fill finishes forward, the ink callback plays a sound and arms a
 * counter that Update advances toward m_End in m_JumpTime steps. SetStartEnd also shows the signed
 * difference, using a plus or minus sprite, and restarts the increment's tweens. When the panel
 * fade finishes, the whole object is destroyed, so each instance plays once. Digits are drawn into
 * five sprites, with index 0 as the units digit.
 */
using UnityEngine;

public class Effect_Power : MonoBehaviour {
	public AudioClip m_AudioChange;
	
	//UI
	public UISprite[] m_Power;
	public UISprite[] m_Plus;
	public TweenAlpha m_PanelAlpha;
	public TweenFill m_Ink;
	
	public GameObject m_Num;
	public GameObject m_Increment;
	
	public int m_Start;
	public int m_End;


    public int m_JumpTime = 64;
    public float m_JumpInterval = 0.01f;


    int _JumpCount;
    float _JumpTimer;
    bool _StartJump;
	
	float _JumpValue;
	float _OriginValue;

    bool _IsEqual;

	void Awake() {
		// Hide runs when the panel fade finishes and destroys this effect object.
		m_PanelAlpha.onFinished = Hide;
	}
	
	public void SetStartEnd(int start,int end) {
		// The counting only starts through this callback, and this method is where it is wired.
		m_Ink.onFinished = JumpNum;
		
		Play(start,end);        
        
        // With equal values the increment display stays untouched, but the counter still runs and
        // shows the same number throughout.
        if(start == end) {                  
            return;
        }				                
		
		SetNum(m_Plus,end-start);
        		
		TweenAlpha[] taa = m_Increment.GetComponents<TweenAlpha>();
		// m_Increment must carry at least two TweenAlpha components; only the first two are
		// restarted.
		for(int i=0;i<2;i++) {			
			taa[i].Reset();			            
			taa[i].enabled = true;
		}
		
		m_Increment.GetComponent<TweenPosition>().Reset();
		m_Increment.GetComponent<TweenPosition>().enabled = true;	
	}
	
	void Update() {		
		if(_StartJump) {		    
            if(_JumpTimer>=m_JumpInterval) {                
                _OriginValue += _JumpValue;                
                
				// Example: start 100, end 164, m_JumpTime 64 gives a step of 1. The first 63 steps
				// show 101 through 163, and the last step writes m_End exactly, so float rounding
				// cannot leave the number short.
				if(_JumpCount<m_JumpTime-1) {				    
                    SetNum(m_Power,(int)_OriginValue);
					_JumpCount++;
				}else {				    
                    SetNum(m_Power,m_End);
					_StartJump = false;
				}                                    
            }                        
            _JumpTimer += Time.deltaTime;
		}	
	}
	
	void SetNum(UISprite[] sprites,int num) {			        
	    string prefix = string.Empty;
	    // For the increment row, sprite 5 is the sign slot. It is hidden first and then placed
	    // just above the highest shown digit.
	    if(sprites == m_Plus) {
            sprites[5].gameObject.SetActive(false);
            
            // num is never zero here, because SetStartEnd returns early when the values are equal.
            if(num>0) {
                prefix = "UI_effect_shuzi+";
            }else {
                prefix = "UI_effect_shuzi-";
            }
	    }	    
	    
		num = Mathf.Abs(num);		
		
		// figures[0] holds the units digit and figures[3] the thousands digit. The last entry
		// keeps everything from ten-thousands up, so 123456 yields 12 there.
		int[] figures = {
			num%10,
			(num%100-num%10)/10,
			(num%1000-num%100)/100,
			(num%10000-num%1000)/1000,
			(num-num%10000)/10000
		};
		
		for(int i=0;i<5;i++) {
			sprites[i].gameObject.SetActive(true);
			sprites[i].spriteName = "UI_effect_shuzi"+figures[i].ToString();
		}
		
		// Walks down from the top to the highest nonzero place, stopping at index 0 so the units
		// sprite always stays visible. For example, 305 keeps indices 0 to 2 and 0 keeps only
		// index 0.
		int start = 4;
		while(start>0) {			
			if(figures[start] == 0) {
				start--;
				continue;
			}else {
				break;
			}
		}
		
		for(int i=4;i>start;i--) {
			sprites[i].gameObject.SetActive(false);
		}
		
        // The sign goes in the slot right after the highest digit; for example, +25 puts the sign
        // in slot 2.
        if(sprites == m_Plus) {
            sprites[start+1].gameObject.SetActive(true);
            sprites[start+1].spriteName = prefix;
        }
        
	}

    public void Play(int start,int end) {
        m_Start = start;
        m_End = end;

        Play();
    }
	/// <summary>
	/// m_Num stays hidden until the ink fill finishes and JumpNum shows it.
	/// </summary>
	public void Play() {		
		m_PanelAlpha.Reset();
		m_PanelAlpha.enabled = true;
		
		m_Num.SetActive(false);
		
		m_Ink.Reset();
		m_Ink.Play(true);
	}
	
	void JumpNum(UITweener tweener) {
		m_Num.SetActive(true);
        
        // A tweenFactor of 1 means the fill ran forward to completion. Any other finish only shows
        // the number, without sound or counting.
        if(tweener.tweenFactor == 1) {            
            NGUITools.PlaySound(m_AudioChange,GameData.Config.getUIVolume());
            
            JumpRefresh();
        }        
	}
	
	void JumpRefresh() {	    
		_StartJump = true;
		_JumpCount = 0;        
        _JumpTimer = 0f;
		_OriginValue = m_Start;
		// Float division lets small ranges still advance. For example, 0 to 10 over 64 steps adds
		// 0.15625 per step, and the value is truncated to int when displayed.
		_JumpValue = (m_End-m_Start)/(float)m_JumpTime;        	
	}
		
	public void Show() {
		// Reparents the effect under the popup panel so it displays there.
		Transform tr = GUISystem.getPopupPanel().transform;	
		if(tr != null ) {	
			this.transform.parent = tr;		
		}
	}

	/// <summary>
	/// Takes a UITweener so it can serve directly as the panel fade's onFinished callback.
	/// </summary>
	public void Hide(UITweener tweener) {        
		Object.Destroy(gameObject);
	}
}
