/*
 * Animates a UILabel counting from its previous number to a new one. SetNum stores the target and
 * a per-step increment, and Update adds one increment each time m_JumpInterval seconds have
 * passed. The last step writes the exact target, so float rounding cannot leave the label off by
 * one. Disabling the component stops the count and shows the target at once.
 */
using UnityEngine;

public class Effect_JumpNum : MonoBehaviour {    
    public UILabel m_Num;

    public int m_JumpTime = 64;
    public float m_JumpInterval = 0.01f;


    int _JumpCount;
    float _JumpTimer;
    bool _StartJump;
    
    float _JumpValue;
    float _OriginValue;

    int _Num;
    
    
    void OnDisable() {
        _StartJump = false;
        m_Num.text = _Num.ToString();
    }
    
    public void SetNum(int num) {        
        int prevNum = _Num;
        _Num = num;
        if(enabled) {
            // The count starts from the old target, not from whatever the label currently shows.
            _OriginValue = prevNum;                
            _StartJump = true;
            _JumpCount = 0;               
            // Example: going from 0 to 128 with m_JumpTime 64 gives a step of 2 per interval.
            _JumpValue = (num - _OriginValue)/m_JumpTime;            
        }else {
            m_Num.text = num.ToString();
        }        
    }
    
    void RefreshPlus() {        
        _OriginValue += _JumpValue;        
        m_Num.text = Mathf.RoundToInt(_OriginValue).ToString();
    }
    
    void Update() {      
        if(_StartJump) {            
            // There are m_JumpTime-1 incremental steps, and then one more interval writes _Num
            // exactly.
            if(_JumpCount<m_JumpTime-1) {
                if(_JumpTimer>=m_JumpInterval) {              
                    _JumpTimer = 0;                        
                    RefreshPlus();
                    _JumpCount++; 
                }                                                          
                _JumpTimer += Time.deltaTime;                
            }else {
                if(_JumpTimer>=m_JumpInterval) {              
                    m_Num.text = _Num.ToString();
                    _StartJump = false;
                }                                 
                _JumpTimer += Time.deltaTime;
            }
        }
    }
}
