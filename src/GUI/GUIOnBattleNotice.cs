/*
 * Shows on-screen battle notices in three independent queues: type 0 when one of our heroes is
 * removed, type 1 when an enemy hero is removed, and type 2 for ex-skill actions. Each event
 * clones that type's template under that type's container, fills it from the unit's info, queues
 * it and calls Next. Next makes the head of the queue the current notice and plays its entering
 * tween, and it plays the leaving tween of the notice being replaced. Tween callbacks come back
 * through CheckNext and KillSelf, which read the notice type from the object's ExtendData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIOnBattleNotice : MonoBehaviour
{
    public Transform[] m_Containers;
    public GameObject[] m_NoticeContainer;
    static private Dictionary<string, int> hr;
    /// <summary>
    /// Holds the child widgets of one cloned notice object, found by child name, so they can be
    /// filled and animated.
    /// </summary>
    private class _Notice
    {
        public UISprite icon;
        public UISprite assist;
        public UISprite quality;
        public UILabel msg;
        /// <summary>
        /// Index 0 is played when the notice becomes current, and index 1 is played to send it out;
        /// the order comes from GetComponents on the object.
        /// </summary>
        public TweenPosition[] tweenPosition;
        public GameObject obj;
        public _Notice(Transform trans)
        {
            obj = trans.gameObject;
            icon = trans.FindChild("Hero_Icon").GetComponent<UISprite>();
            assist = trans.FindChild("Hero_Assist").GetComponent<UISprite>();
            quality = trans.FindChild("Hero_Quality").GetComponent<UISprite>();
            msg = trans.FindChild("Hero_Msg").GetComponent<UILabel>();
            tweenPosition = obj.GetComponents<TweenPosition>();
        }
        /// <summary>
        /// A tag of 0 is treated as a hero: the info is cast to HeroInfo for the quality frame and
        /// the assist mark. Any other tag gets a fixed frame sprite and no assist mark.
        /// </summary>
        public void Reset(BaseInfo info)
        {
            icon.spriteNameEx = info.GetIcon();
            icon.depth = 1;
            if (info.getTag() == 0)
            {
                quality.spriteNameEx = GameData.QualityIcon[((HeroInfo)info).quality];
                quality.depth = 0;
                if (((HeroInfo)info).isSupportHero)
                {
                    assist.gameObject.SetActive(true);
                }
                else
                {
                    assist.gameObject.SetActive(false);
                }
            }
            else
            {
                quality.spriteNameEx = "UI_ICON_dikuang_xia01";
                quality.depth = 0;
                assist.gameObject.SetActive(false);
            }
            // msg is null when the Hero_Msg child has no UILabel, so templates without a message
            // still work.
            if(msg != null)
            {
                msg.text = info.GetExSkillMsg();
            }
        }
    }
    /// <summary>
    /// One pending queue per notice type, indexed the same way as in OnEvent; _CurrentNotice holds
    /// the notice shown for each type, or null once it has been killed.
    /// </summary>
    private List<_Notice>[] _NoticeLists = new List<_Notice>[3];
    private _Notice[] _CurrentNotice = new _Notice[3];
  void Start ()
  {
        for(int i = 0; i < _NoticeLists.Length; ++ i)
        {
            _NoticeLists[i] = new List<_Notice>();
        }
    // All three events go to the same handler; OnDestroy removes them with new delegates around
    // the same method.
    EventSystem.NotifyEvent("EXSKILL_ACTION",new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("ONBATTLE_HERO_REMOVE_ENEMY", new EventDelegate(OnEvent));
    EventSystem.NotifyEvent("ONBATTLE_HERO_REMOVE",new EventDelegate(OnEvent));
  }
    void OnDestroy()
    {
        EventSystem.RemoveEvent("EXSKILL_ACTION",new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("ONBATTLE_HERO_REMOVE_ENEMY", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("ONBATTLE_HERO_REMOVE", new EventDelegate(OnEvent));
    }

    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "EXSKILL_ACTION":
                Add(2, ((AIObject)args[0]).info);
                Next(2);
                break;
            case "ONBATTLE_HERO_REMOVE":
                Add(0, ((AIObject)args[0]).info);
                Next(0);
                break;
            case "ONBATTLE_HERO_REMOVE_ENEMY":
                Add(1, ((AIObject)args[0]).info);
                Next(1);
                break;
        }
    }
    /// <summary>
    /// Destroys the finished notice. It clears the current slot only when the finished tween is the
    /// current notice's leaving tween, so an older notice ending late never clears a newer one.
    /// </summary>
    private void KillSelf(object arg)
    {
        int id = ((UITweener)arg).gameObject.GetComponent<ExtendData>().intData[0];
        Destroy(((UITweener)arg).gameObject);
        if (_CurrentNotice[id].tweenPosition[1] == (TweenPosition)arg)
        {
            _CurrentNotice[id] = null;
        }
    }
    private void CheckNext(object arg)
    {
        int id = ((UITweener)arg).gameObject.GetComponent<ExtendData>().intData[0];
        Next(id);
    }
    /// <summary>
    /// Suppose two ex-skill events come in quickly. The first shows notice A. The second finds A's
    /// leaving tween still at factor 0, starts it at once with no delay, then takes B off the queue
    /// and plays B's entering tween. When the queue is empty, only the current notice's leaving
    /// tween is played.
    /// </summary>
    private void Next(int type)
    {
        if (_NoticeLists[type].Count > 0)
        {
            if (_CurrentNotice[type] != null && _CurrentNotice[type].tweenPosition[1].tweenFactor == 0)
            {
                _CurrentNotice[type].tweenPosition[1].delay = 0;
                _CurrentNotice[type].tweenPosition[1].Reset();
                _CurrentNotice[type].tweenPosition[1].Play(true);
            }
            _CurrentNotice[type] = _NoticeLists[type][0];
            _NoticeLists[type].RemoveAt(0);
            _CurrentNotice[type].tweenPosition[0].Play(true);
        }
        else if (_CurrentNotice[type] != null)
        {
            _CurrentNotice[type].tweenPosition[1].Play(true);
        }
    }
    private void Add(int type, BaseInfo info)
    {
        GameObject noticeObj = (GameObject)Instantiate(m_NoticeContainer[type]);
        noticeObj.SetActive(true);
        // The template's local position is saved here and restored at the end, because setting the
        // parent keeps the world position and so changes the local position.
        Vector3 pos = noticeObj.transform.localPosition;
        noticeObj.transform.parent = m_Containers[type];
        noticeObj.SetActive(true);
        noticeObj.transform.localScale = Vector3.one;
        _Notice newNotice = new _Notice(noticeObj.transform);
        _NoticeLists[type].Add(newNotice);
        newNotice.Reset(info);
        // Both tweens report to this object so that its CheckNext and KillSelf handlers can
        // receive their callbacks.
        newNotice.tweenPosition[0].eventReceiver = this.gameObject;
        newNotice.tweenPosition[1].eventReceiver = this.gameObject;
        noticeObj.transform.localPosition = pos;
    }
}
