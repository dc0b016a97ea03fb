/*
 * Displays one notice at a time as a centered, rolling or flap message, depending on
 * NoticeInfo.flag. Show sets the text and which label is visible, and Update ends a centered
 * notice after param seconds and scrolls a rolling one left at 50 units per second. Each frame the
 * rolling text is past the panel's left edge calls Show again, which counts one more pass, and
 * once the count exceeds param the notice ends. Ending destroys the object, and OnDestroy then
 * asks GameData.Notice for the next notice.
 */
using UnityEngine;

public class GUINotice : MonoBehaviour
{
    public UILabel _CenterNotice;
    public UILabel _RollNotice;
    public UIPanel _Panel;

    float _OpenTime;
    Vector3 _LocalPos;

    NoticeInfo _Notice;

    /// <summary>
    /// Passes counted by Show for a rolling notice; compared against param in Update.
    /// </summary>
    float _RollTimes;
    void Start()
    {
        _OpenTime = Time.realtimeSinceStartup;
        _LocalPos = _RollNotice.transform.localPosition;
        _RollTimes = 0f;
    }

    void Update()
    {
        if (_Notice != null)
        {
            switch (_Notice.flag)
            {
                case NoticeInfo.CENTER:
                    if (Time.realtimeSinceStartup - _OpenTime >= _Notice.param)
                    {
                        EndNotice();
                    }
                    break;
                case NoticeInfo.ROLL:
                    _LocalPos.x -= Time.deltaTime * 50;
                    _RollNotice.transform.localPosition = _LocalPos;
                    // The threshold is the left clip edge minus the label's scaled width: with a
                    // clip width of 800 and a 300-wide label at scale 1, this triggers once x <
                    // -700.
                    if (_RollNotice.transform.localPosition.x < -(_Panel.clipRange.z / 2) - (_RollNotice.relativeSize.x * _RollNotice.transform.localScale.x))
                    {
                        if (_RollTimes > _Notice.param)
                        {
                            EndNotice();
                        }
                        else
                        {
                            Show(_Notice);
                        }
                    }

                    break;
            }
        }
    }

    public void Show(NoticeInfo info)
    {
        _Notice = info;
        switch (_Notice.flag)
        {
            case NoticeInfo.CENTER:
                _OpenTime = Time.realtimeSinceStartup;
                _CenterNotice.gameObject.SetActive(true);
                _RollNotice.gameObject.SetActive(false);

                _CenterNotice.text = _Notice.message;
                // Any TweenPosition on the center label is disabled so the message stays where it
                // is.
                TweenPosition[] myScales = _CenterNotice.GetComponents<TweenPosition>();

                for (int i = 0; i < myScales.Length; i++)
                {
                    myScales[i].enabled = false;
                }
                break;
            case NoticeInfo.ROLL:
                _RollTimes++;
                _CenterNotice.gameObject.SetActive(false);
                _RollNotice.gameObject.SetActive(true);
                _RollNotice.text = _Notice.message;
                break;
            case NoticeInfo.FLAP:
                _CenterNotice.gameObject.SetActive(true);
                _RollNotice.gameObject.SetActive(false);

                _CenterNotice.text = _Notice.message;
                break;
        }
        // Gives the notice a reference to the object that shows it.
        info.ui = gameObject;
    }

    void EndNotice()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (enabled)	// ended by itself, not taken away by GDNotice for another
            GameData.Notice.NextNotice();
    }

    public NoticeInfo GetNotice()
    {
        return _Notice;
    }
}
