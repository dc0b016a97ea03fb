/*
 * Shows a sliding panel of a hero's detailed stats, opened and closed by one button whose z
 * rotation flips on each press. Awake wires the button and tween callbacks and subscribes to the
 * hero-update event, which OnDestroy removes again. Each press toggles the tween and refills every
 * label through RefreshAllAttribute from _CurrentHero. When the tween ends back at its start, the
 * panel is deactivated. Most values are fractions shown as percentages truncated to one decimal by
 * getPreValue.
 */
using System.Collections;
using UnityEngine;

public class GUIAllAttributes : MonoBehaviour {

    public GameObject m_AllAttribute;
    public TweenPosition m_TweenAllAttribute;
    public UIButton m_ShowAllAttribute;
    public UIButton m_HideAllAttribute;
    /// <summary>
    /// Every refresh reads this hero's attributes and client ID, so it must be set before the
    /// button is pressed or an update event arrives.
    /// </summary>
    private HeroInfo _CurrentHero;
	void Awake () {
        m_ShowAllAttribute.onClick = ShowAllAttribute;
        m_TweenAllAttribute.onFinished = AllAttirbuteFinishTween;
        // The removal in OnDestroy stops the event system from calling back into a destroyed
        // component.
        EventSystem.NotifyEvent("GUI_HERO_UPDATEINFO", OnEvent);
	}

    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_HERO_UPDATEINFO":
                RefreshAllAttribute();
                break;
        }
    }

    private void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_HERO_UPDATEINFO", OnEvent);
    }

    private void ShowAllAttribute(object arg)
    {
        Quaternion q = m_ShowAllAttribute.transform.localRotation;
        // A positive z means the button was flipped by an earlier press, so it is reset. Otherwise
        // it is flipped and the labels are filled.
        if (q.z > 0)
        {
            q.z = 0;
        }
        else
        {
            q.z = 180;
            RefreshAllAttribute();
        }
        m_ShowAllAttribute.transform.localRotation = q;

        // Toggle reverses the tween direction, so presses alternate. The panel is activated even
        // when closing, so the slide-out stays visible until AllAttirbuteFinishTween hides it.
        m_TweenAllAttribute.Toggle();
        RefreshAllAttribute();
        m_AllAttribute.SetActive(true);
    }

    private void AllAttirbuteFinishTween(UITweener tween)
    {
        // A factor of 0 means the tween ended at its start position. The duration is restored to
        // 0.2 because hideAttButton sets it to 0.
        if(tween.tweenFactor == 0)
        {
            m_TweenAllAttribute.duration = 0.2f;
            m_AllAttribute.SetActive(false);
        }
    }

    private void hideAttButton()
    {
        // Only a fully open panel (factor 1) is toggled back. With duration 0 the close is
        // instant, and the finish callback then hides the panel and restores the duration.
        if(m_TweenAllAttribute.tweenFactor == 1.0f)
        {
            m_TweenAllAttribute.duration = 0.0f;
            m_TweenAllAttribute.Toggle();
        }
        Quaternion q = m_ShowAllAttribute.transform.localRotation;
        q.z = 0;
        m_ShowAllAttribute.transform.localRotation = q;
        m_ShowAllAttribute.gameObject.SetActive(false);
    }

    private void RefreshAllAttribute()
    {
        // Transform.Find returns null for a missing child, so renaming any row in the prefab
        // breaks the whole refresh.
        Transform trans = m_AllAttribute.transform.Find("GUIEducation_Attributte_List").Find("AttributeInfo");
        UILabel label = trans.Find("GUIAttribute_AtkSpeed").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        // The table row is the client ID rounded down to a multiple of ten (1234 gives 1230). Its
        // atkspeed is divided by attribute 16 and truncated to one decimal, e.g. 1.5 / 0.6 gives
        // 2.5.
        label.text = (Mathf.FloorToInt(DBCManager.getDBC("Att_Level").findValue("atkspeed", "id",(_CurrentHero.getClientID()/10*10).ToString()).floatVal() / _CurrentHero.attributes[16].ToFloat() * 10) / 10.0f).ToString();

        label = trans.Find("GUIAttribute_BloodSuck").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = (Mathf.FloorToInt(_CurrentHero.attributes[37].ToFloat() * 1000) / 10.0f).ToString() +"%";

        label = trans.Find("GUIAttribute_Crit").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[20].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_CritValue").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        // The stored value is offset by 2 before conversion, so 0.5 shows as 250%.
        label.text = getPreValue(_CurrentHero.attributes[21].ToFloat() + 2f) + "%";

        label = trans.Find("GUIAttribute_CritDown").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[22].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_CritValueDown").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[23].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_DamageDown").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        // These rows join a percentage to a flat integer from the next index, e.g. 0.05 and 12
        // give 5%+12.
        label.text = getPreValue(_CurrentHero.attributes[35].ToFloat()) + "%+" + _CurrentHero.attributes[36].ToInt().ToString();

        label = trans.Find("GUIAttribute_DamageUp").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[33].ToFloat()) + "%+" + _CurrentHero.attributes[34].ToInt().ToString();

        label = trans.Find("GUIAttribute_Dodge").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[18].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_hit").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[19].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_MagDef").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = (_CurrentHero.attributes[9].ToInt() + _CurrentHero.attributes[15].ToInt()).ToString();

        label = trans.Find("GUIAttribute_Mortal").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[26].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_MoveSpeed").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        // This scales by 100 without truncation, unlike the attack speed row.
        label.text = (DBCManager.getDBC("Att_Level").findValue("speed", "id", (_CurrentHero.getClientID() / 10 * 10).ToString()).floatVal() * 100).ToString();

        label = trans.Find("GUIAttribute_Parry").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[29].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_ParryValue").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[30].ToFloat()) + "%+" + _CurrentHero.attributes[31].ToInt().ToString();

        label = trans.Find("GUIAttribute_PhyDef").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = (_CurrentHero.attributes[8].ToInt() + _CurrentHero.attributes[14].ToInt()).ToString();

        label = trans.Find("GUIAttribute_PhyIgnore").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[27].ToFloat()) + "%+" + _CurrentHero.attributes[28].ToInt().ToString();

        label = trans.Find("GUIAttribute_Rebound").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[38].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_Thump").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = getPreValue(_CurrentHero.attributes[24].ToFloat()) + "%";

        label = trans.Find("GUIAttribute_ThumpValue").Find("GUIAttribute_Attribute_Text").gameObject.GetComponent<UILabel>();
        label.text = _CurrentHero.attributes[25].ToInt().ToString();
    }

    private float getPreValue(float v)
    {
        // 0.12345 becomes 123.45, is floored to 123, then gives 12.3. Negative values floor
        // downward, so -0.00012 shows as -0.1.
        return Mathf.FloorToInt(v * 1000) / 10.0f;
    }
}
