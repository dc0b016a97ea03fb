/*
 * Drives the gacha screen: the buttons send draw requests, and the heroes they return are shown
 * one at a time with a particle effect and a generated model. Event handlers fill the heroList
 * queue, either with the newest entries of GameData.Gacha.heroList or with one hero to show on its
 * own. Update then works through that queue on a countdown timer while isHeroLoading pauses it
 * during model generation, and UpdateAction keeps the shown model playing its idle action. Paid
 * draws first check the stock of item 100009 and open a purchase dialog when there is not enough.
 */
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

public class GUIGacha : GUIBase {
    
    
    /// <summary>
    /// Queue of heroes waiting to be shown; Update always works on index 0 and removes it when that
    /// hero's display ends.
    /// </summary>
    public List<HeroInfo> heroList = new List<HeroInfo>();


    GameObject currentHero;
    HeroInfo currentInfo;

    /// <summary>
    /// True once the model for the head of the queue has been generated, so it is not generated a
    /// second time.
    /// </summary>
    bool isGenerate = false;

    /// <summary>
    /// True once the particle effect has been switched on for the current head of the queue.
    /// </summary>
    bool isEmession = false;

    /// <summary>
    /// Countdown for the current hero: the model is generated once it drops below 1 and the hero is
    /// dequeued once it reaches 0.
    /// </summary>
    private float GachaTime = 1.5f;
    private float GenerateTime = 0.5f;
    private float tickTime = 1.0f;
    private bool isShow=false;

    //ÅÅ¿¨°´Å¥
    public UIButton GachaOnce;
    public UIButton GachaTen;
    public UIButton GachaFriendOnce;
    public UIButton GachaFriendTen;

    public GameObject particle;
    public GUIGachaHeroSlot HeroSlot;



    public UIButton m_ToHeroBag;
    public UIButton m_Return;
    public UIButton m_ToCombine;

    /// <summary>
    /// Set while HeroSlot.GenerateHero is running; Update returns early, so the countdown is paused
    /// until the callback clears it.
    /// </summary>
    private bool isHeroLoading = false;
    void Awake()
    {
        m_ToHeroBag.onClick = ToHeroBag;
        m_Return.onClick = Return;
    }	
	// Use this for initialization
	void Start () {
        GachaOnce.onClick = SendOnce;
        GachaTen.onClick = SendTen;
        GachaFriendOnce.onClick = SendFriendOnce;
        GachaFriendTen.onClick = SendFriendTen;
	}
    void OnEnable()
    {

        // When the combine screen is locked, the button instead reports the required level, which
        // is passed on as the click argument.
        if (GameData.GUISwitch.CheckSwitch(GDGUISwitch.UI_Combine))
        {
            m_ToCombine.onClick = ToCombine;
        }
        else
        {
            m_ToCombine.onClick = NotOpen;
            m_ToCombine.onClickArg = GameData.GUISwitch.GetNeedLevel(GDGUISwitch.UI_Combine);
        }
        EventSystem.NotifyEvent("GUI_GACHA_HEROADD", new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_GACHA_SHOWHERO", new EventDelegate(OnEvent));
    }
    void OnDisable()
    {
        Reset();
        EventSystem.RemoveEvent("GUI_GACHA_HEROADD", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_GACHA_SHOWHERO", new EventDelegate(OnEvent));
    }

    /// <summary>
    /// Runs on disable and clears the queue and flags; a model still on screen is replaced by the
    /// newest hero in GameData.Gacha.heroList.
    /// </summary>
    void Reset()
    {
        isEmession = false;
        isGenerate = false;
        GachaTime = 2f;
        heroList.Clear();
        particle.SetActive(false);
        if (currentHero != null)//destroy之前已经有一个boss动画在show，所以先销毁它
        {
            Destroy(currentHero);
            HeroInfo info = GameData.Gacha.heroList[GameData.Gacha.heroList.Count-1];
            HeroSlot.GenerateHero(info, (GameObject obj) =>
            {
                currentHero = obj;
                currentInfo = info;
            });
        }

    }
    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_GACHA_HEROADD":
                // args[0] is how many heroes were just appended; the last count entries are
                // queued, for example indices 2 to 11 when 10 are added to a list of 12. Null
                // entries are skipped.
                int count = (int)args[0];
                for (int i = 0; i < count;i++)
                {
                    HeroInfo heroinfo = GameData.Gacha.heroList[GameData.Gacha.heroList.Count - count + i];
                    if (heroinfo != null)
                    {
                        heroList.Add(heroinfo);
                    }
                }
                break;
            case "GUI_GACHA_SHOWHERO":
                // A single hero to show is accepted only while the queue is empty; isShow marks it
                // so Update skips the add event for it.
                if (heroList.Count != 0)
                    return;
                HeroInfo info = (HeroInfo)args[0];
                heroList.Add(info);
                isShow = true;
                break;
        }
    }

    void Update()
    {
        UpdateAction();
        if (isHeroLoading)
        {
            return;
        }
        if (heroList.Count == 0) return;

        if (!isEmession)
        {
            particle.SetActive(true);
            isEmession=true;
        }
        
        // With the countdown starting at 1.5, the model is generated after 0.5 seconds and stays
        // for about 1 more second, not counting time spent loading.
        if (!isGenerate&&GachaTime<1f)
              {
                  if (currentHero != null)//destroy之前已经有一个boss动画在show，所以先销毁它
                  {
                      Destroy(currentHero);
                      currentHero = null;
                      currentInfo = null;
                  }

                  HeroInfo info = heroList[0];

                  ArrayList paramList = new ArrayList();
                  paramList.Add(info);

                  // A queued draw result raises GUI_GACHA_ADD; a hero from GUI_GACHA_SHOWHERO is
                  // instead dequeued inside the generate callback, with no countdown and no unlock
                  // event.
                  if (!isShow)
                  {
                      EventSystem.PushEvent("GUI_GACHA_ADD", paramList);
                  }
                  else
                  {
                      isShow = false;
                      isHeroLoading = true;
                      HeroSlot.GenerateHero(info, (GameObject obj) =>
                      {
                          currentHero = obj;
                          currentInfo = info;
                          heroList.RemoveAt(0);
                          GachaTime = 1.5f;
                          isEmession = false;
                          isHeroLoading = false;
                      });

                      return;
                  }

                  isHeroLoading = true;
                  HeroSlot.GenerateHero(info, (GameObject obj) =>
                  {
                      currentHero = obj;
                      currentInfo = info;
                      isGenerate = true;
                      isHeroLoading = false;
                  });

              }
              // When the time runs out the head is dequeued and the timer is rearmed;
              // GUI_GACHA_UNLOCK fires only when that empties the queue.
              if (GachaTime > 0f)
              {
                  GachaTime -= Time.deltaTime;
              }
              else
              {
                  heroList.RemoveAt(0);
                  GachaTime = 1.5f;
                  isGenerate = false;
                  isEmession = false;
                  if (heroList.Count == 0)
                  {
                      EventSystem.PushEvent("GUI_GACHA_UNLOCK");
                  }
              }
     }
    /// <summary>
    /// Runs every frame and pushes an idle action only when the model has a GameCommand and no
    /// command is running, so it does not interrupt other actions.
    /// </summary>
    public void UpdateAction()
    {
        if (currentHero == null) return;

        GameCommand command = currentHero.GetComponent<GameCommand>();
        if (command == null) return;
        if(command.getCurrentCommand()!=null)return ;
        ActionCommand cmd = new ActionCommand();
        int actionNumber = currentInfo.getClientID() + 501; //501 is Stand
        // Keeps the tens and above and sets the units digit to 1; for a client ID of 3, 504
        // becomes 501.
        actionNumber = actionNumber / 10 * 10 + 1;//1 is city mode
        cmd.actionID = actionNumber;
        cmd.gameObj = currentHero;
        cmd.PushCommand();
    }
    void SendOnce(object arg)
    {
        if (CheckUp(10))
            return;
        GameData.Gacha.RequestOnce();
    }
    void SendTen(object arg)
    {
        if (CheckUp(99))
            return;
        GameData.Gacha.ReqeustTen();
    }
    void SendFriendOnce(object arg)
    {
        GameData.Gacha.RequestFriendOne();
    }
    void SendFriendTen(object arg)
    {
        GameData.Gacha.RequestFriendTen();
    }
    /// <summary>
    /// Returns true when the draw must be blocked because fewer than need items 100009 are held; it
    /// then opens a buy dialog for the shortfall, for example 7 when need is 10 and 3 are held.
    /// </summary>
    bool CheckUp(int need)
    {
        int curSum = GameData.Bag.GetItemNumByCode(100009);
        if (curSum < need)
        {
            DBCRecord record = DBCManager.getDBC("Mall").getRecord("code", "100009");
            GameObject obj = null;
            GUISystem.Open("GUINumSelect", (objUI) =>
            {
                obj = objUI;
                GUINumSelect select = obj.GetComponent<GUINumSelect>();
                select.SetBuy(99, record.get("tid").intVal(), record.get("currency").intVal(), record.get("money").intVal(), need - curSum, GameData.ItemQuality[record.get("quality").intVal()] + Dic.get(record.get("dic_name").strVal()) + "[-]");
            });
            GameData.Message.OpenMessage(325);
            return true;
        }
        return false;
    }
    void ToHeroBag(object arg)
    {
        GUISystem.Open("GUIHeroBag");
    }
    void ToCombine(object arg)
    {
        GUISystem.Open("GUICombine");
    }

    /// <summary>
    /// arg is the level from GetNeedLevel set in OnEnable; it is passed as text to message 38.
    /// </summary>
    void NotOpen(object arg)
    {
        ArrayList param = new ArrayList();
        param.Add(((int)arg).ToString());
        GameData.Message.OpenMessage(38, param);
    }

    void Return(object arg)
    {
        GUISystem.Return();
    }
}
