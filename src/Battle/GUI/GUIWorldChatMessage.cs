/*
 * Shows a chat message by playing its alpha tween forward on Open, reverses the tween after 2.5
 * seconds once it has finished forward or when the close button is clicked, and destroys the
 * object when the reversed tween reaches zero.
 */
using UnityEngine;

public class GUIWorldChatMessage : MonoBehaviour
{
    public UILabel      m_Message;
    public UISprite     m_Background;
    public TweenAlpha   m_TweenAlpha;
    public UIButton     m_Close;

    private float _AliveTimer;
    private float _AliveTime = 2.5f;

    void Start()
    {
        m_Close.onClick = Close;
        m_TweenAlpha.onFinished = FinishFade;
    }

    void Update()
    {
        // Zero means KillSelf has already reversed the tween, so the timer stops.
        if (_AliveTime == 0.0f)
            return;
        _AliveTimer += Time.deltaTime;
        if (_AliveTimer >= _AliveTime && m_TweenAlpha.tweenFactor == 1.0f)
            KillSelf();
    }

    void FinishFade(UITweener tween)
    {
        if(tween.tweenFactor == 0.0f)
            DeleteSelf();
    }

    public void DeleteSelf()
    {
        Destroy(gameObject);
    }

    private void Close(object arg)
    {
        KillSelf();
    }

    public void KillSelf()
    {
        if (_AliveTime == 0.0f)
            return;
        _AliveTime = 0.0f;
        m_TweenAlpha.Toggle();
    }

    public void Open(string msg)
    {
        m_Message.text = msg;
        m_TweenAlpha.Toggle();
        Vector3 newscale = m_Background.transform.localScale;
        // Grows the background by 20 per unit of label relative height above 1, so a height of 3
        // adds 40.
        newscale.y += (m_Message.relativeSize.y - 1) * 20;
        m_Background.transform.localScale = newscale;
    }
}
