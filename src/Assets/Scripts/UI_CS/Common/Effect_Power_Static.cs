/*
 * Draws the absolute value of a number into a row of digit sprites, with index 0 as the units
 * digit. Leading zero places are hidden, but the units sprite always stays visible.
 */
using UnityEngine;

public class Effect_Power_Static : MonoBehaviour {
    public UISprite[] m_Power;
    
    public void SetNum(int num) {    
	    num = Mathf.Abs(num);		
		
		int[] figures = new int[m_Power.Length];
		
		for(int i=0;i<figures.Length;i++) {
		    figures[i] = GetNumByIndex(num,i+1);//索引对应数字，1-个位，2-十位，依次类推
		}
        
		for(int i=0;i<m_Power.Length;i++) {
			m_Power[i].gameObject.SetActive(true);
			m_Power[i].spriteName = "UI_effect_shuzi"+figures[i].ToString();
		}		
		
		int start = m_Power.Length-1;
		while(start>0) {			
			if(figures[start] == 0) {
				start--;
				continue;
			}else {
				break;
			}
		}				
		
		for(int i=m_Power.Length-1;i>start;i--) {
			m_Power[i].gameObject.SetActive(false);
		}               
    }
    
    //报错：
    //1、i>=1，否则返回-1
	private int GetNumByIndex(int num, int i)
	{
        if(i<1) {
            return -1;
        }
		// Example: num 4725, i 2 gives 4725 % 100 = 25, and 25 / 10 = 2, the tens digit. Places
		// beyond the sprite array are simply not drawn.
		return(num % (int)Mathf.Pow(10, i) / (int)Mathf.Pow(10, i - 1));
	}

}
