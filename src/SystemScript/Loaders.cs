/*
 * Loads a level in stages. GameLoader keeps a queue of BaseLoader steps: it activates the first,
 * ticks it until checkFinish is true, then adds its share to the running progress, calls its
 * finish callback and activates the next. Each loader scales its own progress by the percent it
 * was given, and the shares together drive the value shown on the city mask. CityLoader waits on
 * an async scene load, MatrixLoader drives MatrixContainer loading, UILoader waits for a UI load
 * event, and ArmLoader creates and destroys unit models in stages. Nothing ticks until the mask
 * exists, and when the queue empties the mask closes and endLoad runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ArmLoader : BaseLoader
{
    /// <summary>
    /// Stage index that getProcess divides by MaxPercent using float division. For example, after
    /// stage 0 with a percent of 0.3, progress is 1/3 × 0.3 = 0.1.
    /// </summary>
    int FinishPercent = 0;
    float MaxPercent = 3;
    bool isFinish = false;

    public ArmLoader(float percent, OnFinish finish)
    {
        _onFinish = finish;
        m_ProcessPercent = percent;
    }

    public override void onActive()
    {

    }

    public override void onTick()
    {
        if (isFinish)
            return;

        //@ 训练关卡
        if (MainProcedure.GetGameLevel() != null && MainProcedure.GetGameLevel().GetUIName() == "GUIExperienceInLevel")
        {
            ArmInfo arm = null;
            arm = (ArmInfo)BaseInfo.Gen(1, 22, 1);
            arm.GetModelID();
            Generator.ModelInfo info = new Generator.ModelInfo();
            info.mModelID = arm.GetModelID();
            info.mParent = null;
            info.mPosition = Vector3.zero;
            info.mLayer = 0;

            Generator.Generate(info, delegate(GameObject obj)
            {
                UnityEngine.Object.Destroy(obj);
            });
            arm = (ArmInfo)BaseInfo.Gen(1, 23, 1);
            info.mModelID = arm.GetModelID();
            Generator.Generate(info, delegate(GameObject obj)
            {
                UnityEngine.Object.Destroy(obj);
            });

            arm = (ArmInfo)BaseInfo.Gen(1, 33, 1);
            info.mModelID = arm.GetModelID();
            Generator.Generate(info, delegate(GameObject obj)
            {
                UnityEngine.Object.Destroy(obj);
            });
            arm = (ArmInfo)BaseInfo.Gen(1, 7, 1);
            info.mModelID = arm.GetModelID();
            Generator.Generate(info, delegate(GameObject obj)
            {
                UnityEngine.Object.Destroy(obj);
            });

            isFinish = true;
            return;
        }

        // Each tick handles one group and destroys every generated model right away. Stage 0
        // handles the support hero, stage 1 the self heroes in slots 0 to 8, and stage 2 the
        // invade arms, after which the loader is finished.
        switch (FinishPercent)
        {
            case 0:
                HeroInfo hero = GameData.Mission.CopyMission.supportHero;
                if (hero != null)
                {
                    Generator.ModelInfo info = new Generator.ModelInfo();
                    info.mModelID = hero.GetModelID();
                    info.mParent = null;
                    info.mPosition = Vector3.zero;
                    info.mLayer = 0;
                    GameObject tempObj = null;
                    Generator.Generate(info, delegate(GameObject obj)
                    {
                        tempObj = obj;
                        GameObject.Destroy(tempObj);
                     });
                }
                FinishPercent++;
                break;
            case 1:
                for (int i = 0; i < 9; i++)
                {
                    HeroInfo sHero = GameData.Unit.GetSelfHeroInfoBySlot(i);
                    if (sHero == null)
                        continue;
                    Generator.ModelInfo info = new Generator.ModelInfo();
                    info.mModelID = sHero.GetModelID();
                    info.mParent = null;
                    info.mPosition = Vector3.zero;
                    info.mLayer = 0;
                    GameObject tempObj = null;
                    Generator.Generate(info, delegate(GameObject obj)
                    {
                        tempObj = obj;
                        GameObject.Destroy(tempObj);
                    });
                }
                FinishPercent++;
                break;
            case 2:
                UnitList _list = GameData.Invade.InvadeArm;
                for (int i = 0; i < _list.GetCount(); i++)
                {
                    Unit u = _list.GetUnitByIndex(i);
                    if (u == null)
                        continue;
                    BaseInfo data = u.info;
                    if (data == null)
                        continue;
                    Generator.ModelInfo info = new Generator.ModelInfo();
                    info.mModelID = data.GetModelID();
                    info.mParent = null;
                    info.mPosition = Vector3.zero;
                    info.mLayer = 0;
                    GameObject tempObj = null;
                    Generator.Generate(info, delegate(GameObject obj)
                    {
                        tempObj = obj;
                        GameObject.Destroy(tempObj);
                    });
                }

                isFinish = true;
                break;
        }
    }

    public override bool checkFinish()
    {
        return isFinish;
    }

    public override float getProcess()
    {
        return (FinishPercent / MaxPercent) * m_ProcessPercent;
    }
}

/// <summary>
/// Subclass constructors call the parameterless base constructor and then set _onFinish and
/// m_ProcessPercent themselves. onFinish passes the shared arg list to the callback; no loader
/// shown adds to that list.
/// </summary>
public abstract class BaseLoader
{
    protected OnFinish _onFinish;

    protected float m_ProcessPercent;

    public abstract void onTick();
    public abstract bool checkFinish();
    public abstract float getProcess();
    public abstract void onActive();
    protected ArrayList arg = new ArrayList();
    public BaseLoader()
    {
        _onFinish = null;
    }
    public BaseLoader(OnFinish finish)
    {
        _onFinish = finish;
    }
    public void onFinish()
    {
        if (_onFinish != null)
            _onFinish(arg);
    }
}

public class CityLoader : BaseLoader
{
    private string _CityName = string.Empty;
    private AsyncOperation _CityAsync = null;

    public CityLoader(string name, float percent, OnFinish finish)
    {
        _CityName = name;
        _CityAsync = null;
        _onFinish = finish;
        m_ProcessPercent = percent;
    }

    public override void onActive()
    {
        // checkFinish and getProcess report unfinished and 0 until this call creates the async
        // operation.
        _CityAsync = Generator.GenerateScene(_CityName);
    }

    public override void onTick()
    {

    }

    public override bool checkFinish()
    {
        if (_CityAsync == null)
            return false;

        // Finished only when progress equals exactly 1.
        return _CityAsync.progress == 1;
    }

    public override float getProcess()
    {
        if (_CityAsync == null)
            return 0;
        return _CityAsync.progress * m_ProcessPercent;
    }
}

public class GameLoader
{
    private List<BaseLoader> _LoaderList = new List<BaseLoader>();
    /// <summary>
    /// Sum of the shares of loaders that have already finished.
    /// </summary>
    private float loadedProcess = 0;

    private GUICityMask _Mask = null;

    public EndLoad endLoad;

    public GameLoader()
    {
    }

    public void reset()
    {
        _LoaderList.Clear();
        loadedProcess = 0;
        if (_Mask != null)
        {
            _Mask.Close();
        }
        _Mask = null;
    }

    public void push(BaseLoader loader)
    {
        if (loader == null)
            return;
        _LoaderList.Add(loader);
    }

    /// <summary>
    /// Opens the mask and activates only the first loader; onTick activates each later loader as
    /// the one before it finishes. At least one loader must have been pushed, or indexing [0]
    /// throws.
    /// </summary>
    public void action(int index)
    {
        genCityMask(index);
        if (_LoaderList[0] != null)
            _LoaderList[0].onActive();
    }

    public void onTick()
    {
        // The mask is set inside the GUISystem.Open callback, so loading does not advance until
        // that callback has run.
        if (_Mask == null)
            return;

        if (_LoaderList.Count <= 0)
        {
            _Mask.Close();
            _Mask = null;
            OnEndLoad();
            return;
        }

        float process = 0;
        // On the finishing tick the loader is not ticked again, and its full share is added. For
        // example, with shares 0.5 and 0.3, after the first finishes and the second is half done,
        // the value is 0.5 + 0.15 = 0.65.
        if (_LoaderList[0].checkFinish())
        {
            loadedProcess += _LoaderList[0].getProcess();

            // The finish callback runs before the loader is removed and before the next one is
            // activated.
            _LoaderList[0].onFinish();
            process = loadedProcess;

            _LoaderList.RemoveAt(0);
            if (_LoaderList.Count != 0)
                _LoaderList[0].onActive();
        }
        else
        {
            _LoaderList[0].onTick();
            process += loadedProcess + _LoaderList[0].getProcess();
        }

        _Mask.Refresh(process);
    }

    void genCityMask(int index)
    {
        GameObject go = null;
        GUISystem.Open("GUICityMask", delegate(GameObject objUI) {
            go = objUI;
            if (go != null)
            {
                GUICityMask mask = go.GetComponent<GUICityMask>();
                mask.setBackIndex(index);
                _Mask = mask;
            }
        });
    }

    void OnEndLoad()
    {
        if (endLoad == null)
            return;
        endLoad();
    }
}

public class MatrixLoader : BaseLoader
{
    private MatrixContainer m_Container;

    private int m_Scence = -1;
    /// <summary>
    /// The scene value is passed to changeTactic on activation. onTick calls LoadMatrix every tick
    /// until GetLoadProcess equals exactly 1.0.
    /// </summary>
    public MatrixLoader(MatrixContainer m, int scence, float percent, OnFinish finish)
    {
        if (m == null)
            return;
        m_ProcessPercent = percent;
        m_Container = m;
        m_Scence = scence;
        _onFinish = finish;
    }

    public override void onActive()
    {
        m_Container.Reset();
        m_Container.changeTactic(m_Scence);
    }

    public override void onTick()
    {
        m_Container.LoadMatrix();
    }

    public override bool checkFinish()
    {
        return m_Container.GetLoadProcess() == 1.0f;
    }

    public override float getProcess()
    {
        return m_Container.GetLoadProcess() * m_ProcessPercent;
    }
}

public class UILoader : BaseLoader
{
    private string UIName = string.Empty;

    bool isLoadFinish = false;

    public UILoader(string name, float percent, OnFinish finish)
    {
        UIName = name;
        _onFinish = finish;
        m_ProcessPercent = percent;
    }

    /// <summary>
    /// An existing clone of the UI counts as loaded at once. Otherwise the load-finish event is
    /// subscribed before the UI is opened, so an event raised during Open is still caught.
    /// </summary>
    public override void onActive()
    {
        GameObject go = GameObject.Find(UIName + "(Clone)");
        if (go != null)
        {
            isLoadFinish = true;
            return;
        }

        isLoadFinish = false;
        EventSystem.NotifyEvent("GameLevel_UI_LoadFinish", OnEvent);
        GUISystem.Open(UIName);
    }

    public override void onTick()
    {
    }

    public override bool checkFinish()
    {
        return isLoadFinish;
    }

    public override float getProcess()
    {
        if (!isLoadFinish)
            return 0;
        return m_ProcessPercent;
    }

    /// <summary>
    /// The first GameLevel_UI_LoadFinish event marks this loader done and removes the subscription,
    /// so it reacts only once.
    /// </summary>
    private void OnEvent(string evt, ArrayList arg)
    {
        switch (evt)
        {
            case "GameLevel_UI_LoadFinish":
                isLoadFinish = true;
                EventSystem.RemoveEvent("GameLevel_UI_LoadFinish", OnEvent);
                break;
        }
    }
}
