/*
 * Draws a health bar that follows one GameObject, driven each frame by GUIHudContainer calling
 * update with its camera. The first update that finds a Charactor copies its HUD offset and length
 * and sizes the slider. It destroys the HUD instead when the length is not positive. The bar stays
 * hidden until HP first drops below max, and nothing hides it again.
 */
using UnityEngine;

public class GUIHud : MonoBehaviour {
	
	public Vector3 Offset = new Vector3(0, 2, 0);
	public float Length = 70;
	
	public UISlider _HP;
	public GameObject m_Object;
	private Charactor m_Character;
	private int _CurrentHP;
	Vector3 m_SliderLocalPos = new Vector3(-35f,0f,0f);
	Vector3 m_SliderLocalScale = new Vector3(1f, 1f, 1f);
	
	// Use this for initialization
	void Start () {
		m_SliderLocalPos = _HP.transform.localPosition;
		m_SliderLocalScale = _HP.transform.localScale;
		_HP.gameObject.SetActive(false);
	}
	
	public void set(GameObject obj)
	{
		m_Object = obj;
	}
	
	public bool isEmpty()
	{
		return m_Object == null;
	}
	
	public void destroy()
	{
		Destroy(gameObject);
	}
	
	public void update(Camera camera)
	{
		if (m_Object == null) return;
		
		if (m_Character == null)
		{
			m_Character = m_Object.GetComponent<Charactor>();
			if (m_Character == null) return;
			
			m_Character.setBeHitTransform(transform);
			Offset = m_Character.m_HudOffset;
			Length = m_Character.m_HudLenght;
			if( Length <= 0 )
			{
				// Clearing m_Object makes isEmpty true, so the container drops this entry.
				m_Object = null;
				destroy();
				return;
			}
			m_SliderLocalPos.x = -Length/2;
			_HP.transform.localPosition = m_SliderLocalPos;
			
			
			m_SliderLocalScale.x = Length;
			_HP.transform.localScale = m_SliderLocalScale;
			
			
			_CurrentHP = m_Character.D_Hp;
		}
		
		if( m_Character.D_MaxHp <= 0 )
		{
			Logger.LogError("GUIHud Character MaxHp out off range!");
			return;
		}

		upDateHP();

		Vector3 pos = camera.WorldToScreenPoint(m_Character.transform.position + Offset);

		// Maps screen pixels into an 800×480 space centred on zero: the screen centre becomes (0,
		// 0) and the left edge x = -400.
		pos.x = ((pos.x) / (Screen.width))*800 - 400;
		pos.y = ((pos.y) / (Screen.height))*480 - 240;
			
		pos.x = pos.x - 40*_HP.transform.localScale.x/2;

		transform.localPosition = pos;
	}
	
	void upDateHP()
	{
		if (m_Character == null) return;
		
		_HP.sliderValue = (float)m_Character.D_Hp / (float)m_Character.D_MaxHp;
		
		if (!_HP.gameObject.activeSelf)
		{
			if (_HP.sliderValue < 1f)
			{
				_HP.gameObject.SetActive(true);
			}
		}
	}
}
