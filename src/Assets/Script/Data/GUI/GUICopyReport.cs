/*
 * Shows the result screen of a finished copy mission: a grade sprite, four gain counters and up to
 * four reward items. Each time the object is enabled, RefreshCopy reads
 * GameData.Mission.CopyMission to fill the item slots and the gain targets. Update then runs a
 * two-phase animation: first the gain labels count up toward their targets, then the item tips are
 * switched on one at a time. The two phases share TickTime and hand over through _TickGain and
 * BeginItem.
 */
using UnityEngine;

public class GUICopyReport : MonoBehaviour {

    public UISprite m_valucation;
    public UILabel[] m_Gain;
    public UISprite[] m_item;
    public UISprite[] m_itemQuality;
    public UIButton[] m_ItemTip;
    public UILabel[] m_ItemName;
    public AudioClip m_ScoreAudio;
    public AudioClip m_GainTickAudio;
    public AudioClip m_ItemAudio;

    /// <summary>
    /// _TickGain drives the counting phase and BeginItem drives the item phase, and only one of
    /// them runs at a time. TickTime is reset to zero at each handover, so each phase times itself
    /// from its own start.
    /// </summary>
    bool _TickGain = false;
    float TickTime = 0;

    /// <summary>
    /// All three arrays are indexed by the four gain slots. _GainState[i] turns true once slot i
    /// has reached its target, and the slot is skipped from then on.
    /// </summary>
    float[] _GainList = new float[4];
    float[] _CurrentGain = new float[4];
    bool[] _GainState = new bool[4];

    /// <summary>
    /// ItemNum counts the non-empty item slots that RefreshCopy filled. CurrentItemNum is how many
    /// item tips the item phase has revealed so far.
    /// </summary>
    int ItemNum = 0;
    int CurrentItemNum = 0;
    bool BeginItem = false;
    int UIStep = 0;

    void Awake() {
    }

    void OnEnable() {
        // This is set before RefreshCopy so that the first Update after enabling starts counting
        // the freshly loaded targets.
        _TickGain = true;
        RefreshCopy();

        NGUITools.PlaySound(m_GainTickAudio, GameData.Config.getUIVolume());
    }

    void OnDisable() {
    }

    void ResetScore() {
    }

    void Update() {
        if (_TickGain) {
            TickTime += Time.deltaTime;
            for (int i = 0; i < 4; ++i) {
                if (_GainState[i])
                    continue;

                // Adding target times deltaTime makes every counter reach its target after about
                // one second, whatever its size. For example, a target of 300 at 0.02 s per frame
                // grows by 6 per frame and finishes in about 50 frames.
                _CurrentGain[i] += _GainList[i] * Time.deltaTime;

                // Clamping keeps the last frame from overshooting the target. A target of zero is
                // reached on the first frame.
                if (_CurrentGain[i] >= _GainList[i]) {
                    _CurrentGain[i] = _GainList[i];
                    _GainState[i] = true;
                }

                m_Gain[i].text = Mathf.FloorToInt(_CurrentGain[i]).ToString();
            }

            // After 1.1 s all labels are forced to their final values, even when a slow frame rate
            // has left a counter short.
            if (TickTime > 1.1f) {
                for (int i = 0; i < 4; ++i) {
                    m_Gain[i].text = Mathf.FloorToInt(_GainList[i]).ToString();
                }
                _TickGain = false;
                TickTime = 0;
                BeginItem = true;
            } else {
                for (int i = 0; i < 4; ++i) {
                    // Returning leaves the whole Update while any counter is still running, so the
                    // handover below happens only when every slot is done.
                    if (!_GainState[i])
                        return;
                }
                _TickGain = false;
                TickTime = 0;
                BeginItem = true;
            }
        }
        else if (BeginItem) {
            TickTime += Time.deltaTime;
            // One tip is revealed every half second, by index from 0 up to ItemNum - 1, with a
            // sound each time.
            if (TickTime > 0.5f && CurrentItemNum <= ItemNum - 1) {
                m_ItemTip[CurrentItemNum].gameObject.SetActive(true);
                NGUITools.PlaySound(m_ItemAudio, GameData.Config.getUIVolume());
                ++CurrentItemNum;
                TickTime = 0;
            }

            // With no items, ItemNum - 1 is -1, so the item phase ends on its first frame.
            if (CurrentItemNum > ItemNum - 1) 
                BeginItem = false;
        }
    }

    void RefreshCopy() {
        getVolucation();

        for (int i = 0; i < 4; ++i) {
            // An item id of zero marks an empty slot: its icon and name are hidden, and it is not
            // counted in ItemNum.
            if (GameData.Mission.CopyMission.itemList[i] == 0) {
                m_item[i].gameObject.SetActive(false);
                m_ItemName[i].gameObject.SetActive(false);
                continue;
            }

             Item item = Item.Gen(0, GameData.Mission.CopyMission.itemList[i], 1);
             // Clicking the tip button passes this slot's item to ItemTip through onClickArg.
             m_ItemTip[i].onClick = ItemTip;
             m_ItemTip[i].onClickArg = item;
             m_item[i].spriteNameEx = item.getIcon();
             // The icon at depth 4 sits above the quality frame at depth 3, so it is drawn over
             // its frame.
             m_item[i].depth = 4;
             m_itemQuality[i].spriteNameEx = GameData.QualityIcon[item.getQuality()];
             m_itemQuality[i].depth = 3;
             m_itemQuality[i].transform.localScale = new Vector3(62, 62, 1);
             // The quality prefix comes before the name, and "[-]" is NGUI markup that closes the
             // latest colour tag.
             m_ItemName[i].text = GameData.ItemQuality[item.getQuality()] + item.getDicName() + "[-]";

             ++ItemNum;
        }

        for (int i = 0; i < 4; ++i) {
            m_Gain[i].gameObject.SetActive(true);
            _GainList[i] = GameData.Mission.CopyMission.getGain()[i];
        }
    }

    void ItemTip(object arg) {
        Item item = (Item)arg;
        item.tooltip(3);
    }

    /// <summary>
    /// Maps the mission's grade string to a grade sprite. A grade that is not listed leaves the
    /// sprite as it was, while the scale below is applied in every case.
    /// </summary>
    private void getVolucation() {
        string volucation = GameData.Mission.CopyMission.copyVolation;
        switch (volucation) {
            case "S":
                m_valucation.spriteName = "UI_jiangli_s";

                break;
            case "A":

                m_valucation.spriteName = "UI_jiangli_A";
                break;
            case "B":
                m_valucation.spriteName = "UI_jiangli_B";
                break;
            case "C":
                m_valucation.spriteName = "UI_jiangli_C";
                break;
            case "D":
                m_valucation.spriteName = "UI_jiangli_D";
                break;
            case "E":
                m_valucation.spriteName = "UI_jiangli_s";
                break;
            case "SS":
                m_valucation.spriteName = "UI_jiangli_s";
                break;
            case "SSS":
                m_valucation.spriteName = "UI_jiangli_s";
                break;
            default:
                break;
        }

        m_valucation.transform.localScale = new Vector3(45, 45, 1);
    }
}
