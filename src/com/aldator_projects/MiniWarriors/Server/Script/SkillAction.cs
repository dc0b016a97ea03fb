/*
 * Plays one skill action at a time on this object. startAction reads the animation, duration and
 * effect id for an action id from the "Action" table and plays the animation through MoveAble.
 * Update then adds up frame time, refreshing the effect until the duration is passed, and then
 * calls stopAction. The speed set by SetActionSpeed scales both the animation and the duration of
 * later actions.
 */
using UnityEngine;

public class SkillAction : MonoBehaviour
{
    DBCItem mActionDBC;
    MoveAble mMoveAble;

    bool mAction = false;           // 是否正在表演技能
    string mAnimName;               // 表演动画名
    float mTickTime = 0.0f;              // 已经表演的时间
    float mLastTime = 0.0f;              // 当次动作的持续时间
    float mActionSpeed = 1.0f;        //播放动作速度

    EffectObject mEffectObject = new EffectObject();

    // Use this for initialization
    void Start()
    {
        mActionDBC = DBCManager.getDBC("Action");
        mMoveAble = GetComponent<MoveAble>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mAction)
        {
            mTickTime += Time.deltaTime;
            // Ends on the first frame where elapsed time exceeds the duration; with a duration of
            // 0.5 s at 60 fps, that is roughly the 31st frame.
            if (mTickTime > mLastTime)
            {
                stopAction();
            }
            else
            {
                // 刷新特效
                mEffectObject.upDate();
            }
        }
    }

    public void startAction(int id)
    {
        // startAction can be called before Unity runs Start, so the table and MoveAble are loaded
        // here on demand.
        if (mActionDBC == null)
        {
            Start();
        }

        // 停止上次表演
        stopAction();

        // 播放模型动作

        mAnimName = mActionDBC.findValue("animation", "id", id.ToString()).strVal();
        // A missing animation aborts after the previous action was already stopped, so nothing is
        // playing afterwards.
        if (mAnimName == string.Empty)
        {
            Logger.LogInfo("Play Action Fail! [" + id + "][animation]");
            return;
        }

        mLastTime = mActionDBC.findValue("lastTime", "id", id.ToString()).floatVal();
        // The table duration is divided by speed, so 2.0 s at speed 2.0 lasts 1.0 s.
        mLastTime = mLastTime / mActionSpeed;
        // A zero duration aborts before mAction is set, so Update never runs the action.
        if (mLastTime == 0.0f)
        {
            Logger.LogInfo("Play Action Fail! [" + id + "][lastTime]");
            return;
        }
        mTickTime = 0.0f;

        mMoveAble.playAnim(mAnimName, mActionSpeed);
        
        mAction = true;

        // 播放特效
        int effectid = mActionDBC.findValue("effectID", "id", id.ToString()).intVal();
        // An effect id of 0 means no effect; the animation still plays and the timer still runs.
        if (effectid == 0)
            return;

        mEffectObject.stop();
        mEffectObject.initialize(gameObject, effectid, mActionSpeed);
    }

    public void stopAction()
    {
        if (mEffectObject != null)
            mEffectObject.stop();

        mAction = false;
        if(mMoveAble !=null)
           mMoveAble.stopAnim();
    }

    // 是否正在表演动作
    public bool isAction()
    {
        return mAction;
    }

    /// <summary>
    /// This replaces the already scaled duration directly, without dividing by speed, and Update
    /// compares against the new value on the next frame.
    /// </summary>
    public void changeLastTime(float lastTime)
    {
        mLastTime = lastTime;
    }

    public void SetActionSpeed(float speed)
    {
        mActionSpeed = speed;
    }
}
