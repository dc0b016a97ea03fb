/*
 * Shows another player's city map. In Awake it wraps each child of m_CityList, named
 * GUICopy_City_0 upward, as a _CityInfo. On each enable it fills them by index from
 * GameData.City's other-player data and resets the map position. Dragging the map, or a city on
 * it, pans within fixed bounds. Labels show captured and lost city counts, and a button sends a
 * blacklist request.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIOtherCity : GUIBase
{
    public UIButton m_MapDragger;
    public UIButton m_AddBlacklist;
    public Transform m_Map;
    public Transform m_CityList;
    public UILabel m_GetCount;
    public UILabel m_LostCount;
    DBCItem _CityData;
    DBCItem _CopyData;
    Vector3 _OrginPos;
    class _CityInfo
    {
        public UIButton button;
        public UISprite icon;
        public UISprite selected;
        public UILabel name;
        public UISlider resourceBar;
        public UILabel resource;
        public UISprite barImage;
        public UISpriteAnimation effect;
        public UISpriteAnimation flag;
        public GameObject obj;

        public CopyCity city;
        public bool notEmpty;
        /// <summary>
        /// Binds only the button, icon, name and flag; the other widget fields stay null.
        /// </summary>
        public _CityInfo(Transform trans, int id)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            icon = trans.FindChild("GUICopy_City_Icon").GetComponent<UISprite>();
            name = trans.FindChild("GUICopy_City_Name").GetComponent<UILabel>();
            flag = trans.FindChild("GUICopy_City_Flag").GetComponent<UISpriteAnimation>();
        }

        /// <summary>
        /// A null city leaves the widget showing whatever it showed before. State 2 gives a white
        /// name with the flag, state 3 a red name without it, and any other state a white name
        /// without it.
        /// </summary>
        public void Reset(CopyCity city)
        {
            if (city == null)
            {
                return;
            }
            this.city = city;
            icon.spriteName = city.GetIcon();
            name.text = city.GetName();
            if(city.cityState == 2)
            {
                name.color = Color.white;
                flag.gameObject.SetActive(true);
            }
            else if(city.cityState == 3)
            {
                name.color = Color.red;
                flag.gameObject.SetActive(false);
            }
            else
            {
                name.color = Color.white;
                flag.gameObject.SetActive(false);
            }
        }
    }
    List<_CityInfo> _CityInfos = new List<_CityInfo>();

    void Awake()
    {
        m_AddBlacklist.onClick = new OnClick(AddBlackList);
        m_MapDragger.onDrag = new OnDrag(MoveMap);
        for (int i = 0; i < m_CityList.GetChildCount(); i++ )
        {
            _CityInfo info = new _CityInfo(m_CityList.FindChild("GUICopy_City_"+i.ToString()), i);
            _CityInfos.Add(info);
            // City buttons also forward drags to MoveMap, so dragging over a city still pans the
            // map.
            info.button.onDrag = new OnDrag(MoveMap);
        }
        _CityData = DBCManager.getDBC("City");
        _CopyData = DBCManager.getDBC("Copy");
        Vector3 pos = m_Map.transform.localPosition;
        // The start position is the map's editor position offset by (-148, -32), and it is
        // restored on every enable.
        _OrginPos = new Vector3(pos.x - 148, pos.y - 32, pos.z);
        RefreshCount();
    }

    void OnEnable()
    {
        m_Map.transform.localPosition = _OrginPos;
        RefreshCities();
        RefreshCount();
    }

    /// <summary>
    /// Adds the drag delta, then clamps x to [-212, 212] and y to [-219, 219]. For example, x 200
    /// with a drag of +30 gives 230, which is clamped to 212.
    /// </summary>
    void MoveMap(object arg, Vector2 moved)
    {
        Vector3 pos = m_Map.transform.localPosition;
        pos.x += moved.x;
        pos.y += moved.y;
        if(pos.x > 212)
        {
            pos.x = 212;
        }
        else if(pos.x < -212)
        {
            pos.x = -212;
        }
        if(pos.y > 219)
        {
            pos.y = 219;
        }
        else if(pos.y < -219)
        {
            pos.y = -219;
        }
        m_Map.transform.localPosition = pos;
    }

    void RefreshCities()
    {
        for(int i = 0; i < _CityInfos.Count; i++)
        {
            // The list slot index doubles as the index into the other player's city data.
            _CityInfos[i].Reset(GameData.City.getOtherByIndex(i));
        }
    }
    void AddBlackList(object arg)
    {
        // The request is built from GameData.PersonalInfo's uid and name.
        GameData.Friend.RequestAddBlackList(GameData.PersonalInfo.uid,GameData.PersonalInfo.name);
    }
    void RefreshCount()
    {
        // Each label reads as a localized prefix followed by count/total, where total is the full
        // city size.
        m_GetCount.text = Dic.@get("city_geted")+GameData.City.getOtherCaptureCityCount() + "/" + GameData.City.getCitySize();
        m_LostCount.text = Dic.@get("city_lost")+GameData.City.getOtherLostCityCount() + "/" + GameData.City.getCitySize();
    }
}
