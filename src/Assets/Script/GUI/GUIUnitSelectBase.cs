/*
 * Drives a deployment panel with a strip of unit slots and a strip of up to five bomb slots.
 * AddUnit clones unit slots from m_WarriorBase, and Awake looks up bomb slots under
 * m_BombContrainer. Every slot's button press is routed to the virtual BePressed, with the slot
 * itself as the argument. InitializeBomb and RefreshUints fill and trim the strips. RefreshBomb
 * and RefreshUint change a stack count, close the gap when a stack runs out and clear
 * _CurrentButton. They can end the game level's dispatch once the first unit slot and the first
 * bomb slot are both empty.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class GUIUnitSelectBase : MonoBehaviour {
    /// <summary>
    /// Common base for both slot kinds, so _CurrentButton can hold either; unit is null for an
    /// empty slot.
    /// </summary>
    public abstract class _WarriorInfo {
        public Unit unit;

        public abstract void Select();

        public abstract void UnSelect();
    }

    /// <summary>
    /// Slot for one hero or one stack of soldiers, wrapping the child widgets of a single cloned
    /// template.
    /// </summary>
    public class _UnitInfo : _WarriorInfo {
        public UIButton button;
        public UISprite icon;
        public UISprite mark;
        public UISprite background;
        public UISprite background1;
        public UILabel name;
        public UILabel level;
        public UILabel rebuildLevel;
        public GameObject obj;
        /// <summary>
        /// Resting local position captured at construction; Select raises the slot relative to it
        /// and UnSelect puts it back.
        /// </summary>
        Vector3 OrgPos;

        public _UnitInfo(Transform trans) {
            OrgPos = new Vector3(trans.localPosition.x, trans.localPosition.y, trans.localPosition.z);
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            // Every child except GUIWarrior_Mark is looked up without a null check, so the
            // template must contain them; the mark is optional and stays null when absent.
            icon = trans.FindChild("GUIWarrior_Icon").GetComponent<UISprite>();

            if (trans.FindChild("GUIWarrior_Mark") != null) {
                mark = trans.FindChild("GUIWarrior_Mark").GetComponent<UISprite>();
            }
            background = trans.FindChild("GUIWarrior_Background").GetComponent<UISprite>();
            background1 = trans.FindChild("GUIWarrior_Background1").GetComponent<UISprite>();
            name = trans.FindChild("GUIWarrior_Name").GetComponent<UILabel>();
            level = trans.FindChild("GUIWarrior_Level").GetComponent<UILabel>();
            rebuildLevel = trans.FindChild("GUIWarrior_RebuildLevel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Fills the slot from u, or hides it and clears unit when u is null. True isHero casts
        /// u.info to HeroInfo and shows the quality background, name, support mark and rebuild
        /// level. False isHero shows the stack size in the name label instead, so num 12 gives x12.
        /// </summary>
        public void Reset(Unit u, bool isHero) {
            if (u != null) {
                obj.SetActive(true);
                unit = u;
                level.text = "Lv." + u.info.level;
                icon.spriteNameEx = u.info.GetIcon();
                icon.depth = 1;
                if (isHero) {
                    background.spriteNameEx = GameData.QualityIcon[((HeroInfo)u.info).quality];
                    background.depth = 0;
                    name.text = u.info.GetName();
                    if (mark != null) {
                        mark.spriteNameEx = "UI_ICONS_zhuzhanbiaoji";
                        if(((HeroInfo)u.info).isSupportHero) {
                            mark.gameObject.SetActive(true);
                        } else {
                            mark.gameObject.SetActive(false);
                        }
                    }

                    // A rebuild level of 0 hides the label; a rebuild level of 3 shows +3.
                    if(((HeroInfo)u.info).rebuildLevel == 0) {
                        rebuildLevel.gameObject.SetActive(false);
                    } else {
                        rebuildLevel.gameObject.SetActive(true);
                        rebuildLevel.text = "+" + ((HeroInfo)u.info).rebuildLevel;
                    }

                    
                } else {
                    background.spriteNameEx = "UI_ICON_dikuang_xia01";
                    background.depth = 0;
                    if (mark != null) {
                        mark.gameObject.SetActive(false);
                    }
                    name.text = "x" + u.num;
                    rebuildLevel.gameObject.SetActive(false);
                }
            } else {
                obj.SetActive(false);
                unit = null;
            }
        }

        /// <summary>
        /// Replaces the count text with the unit's name; an empty slot is left untouched.
        /// </summary>
        public void ResetName() {
            if (unit == null) return;
            name.text = unit.info.GetName();
        }

        public void SetNum(int num) {
            name.text = "x" + num;
        }

        /// <summary>
        /// Tints the second background red and lifts the slot 8 units above its resting position.
        /// </summary>
        public override void Select() {
            background1.color = Color.red;
            obj.transform.localPosition = OrgPos + new Vector3(0, 8, 0);
        }

        public override void UnSelect() {
            background1.color = Color.white;
            obj.transform.localPosition = OrgPos;
        }
    }

    /// <summary>
    /// Bomb slot whose selection is shown by an animated child instead of by moving the slot.
    /// </summary>
    protected class _BombInfo : _WarriorInfo {
        public UIButton button;
        public UISprite icon;
        public UILabel num;
        public UISpriteAnimation select;
        public GameObject obj;

        public _BombInfo(Transform trans) {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            icon = trans.FindChild("GUIWarrior_Bomb_Icon").GetComponent<UISprite>();
            select = trans.FindChild("GUIWarrior_Bomb_Select").GetComponent<UISpriteAnimation>();
            num = trans.FindChild("GUIWarrior_Bomb_Num").GetComponent<UILabel>();
        }

        /// <summary>
        /// Stores unit even when it is null, so RefreshBomb can recognise an empty slot through
        /// unit == null.
        /// </summary>
        public void Reset(Unit unit) {
            this.unit = unit;
            if(unit != null) {
                obj.gameObject.SetActive(true);
                icon.spriteNameEx = unit.info.GetIcon();
                num.text = "x" + unit.num;
            } else {
                obj.gameObject.SetActive(false);
            }
        }

        public override void Select() {
            select.gameObject.SetActive(true);
        }

        public override void UnSelect() {
            select.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Slot currently selected, if any; cleared whenever a stack runs out, because the slots then
    /// shift underneath it.
    /// </summary>
    protected _WarriorInfo _CurrentButton;

    public Transform m_WarriorContainer;
    public Transform m_BombContrainer;
    public TweenAlpha[] m_FormAlpha;

    public GameObject m_WarriorBase;

    protected List<_UnitInfo> _UnitInfos = new List<_UnitInfo>();
    protected List<_BombInfo> _BombInfos = new List<_BombInfo>();


    /// <summary>
    /// Bomb slots exist only when a bomb container is assigned, and that container must hold
    /// children GUIWarrior_Bomb_0 to GUIWarrior_Bomb_4.
    /// </summary>
    protected void Awake() {
        if (m_BombContrainer != null) {
            for (int i = 0; i < 5; ++i) {
                _BombInfos.Add(new _BombInfo(m_BombContrainer.FindChild("GUIWarrior_Bomb_" + i.ToString())));
                // The slot itself is passed back as the press argument so BePressed can tell which
                // slot was touched.
                _BombInfos[i].button.onPress = BePressed;
                _BombInfos[i].button.onPressArg = _BombInfos[i];
            }
            InitializeBomb();
        }
    }

    /// <summary>
    /// Packs invading arms of type 4 that still have a count and may invade into the leading bomb
    /// slots, in list order. It then hands the number filled to ResetBombPanel, which empties the
    /// remaining slots and hides the panel when none were found.
    /// </summary>
    protected virtual void InitializeBomb() {
        int index = 0;
        UnitList _InvadeArm = GameData.Invade.InvadeArm;
        for (int i = 0; i < _InvadeArm.GetCount(); ++i) {
            Unit unit = _InvadeArm.GetUnitByIndex(i);
            if(((ArmInfo)unit.info).getArmType() == 4 && unit != null && unit.num > 0 && unit.info.CanInvade()) {
                _BombInfos[index].Reset(unit);
                ++index;
            }
        }
        ResetBombPanel(index, true);
    }

    /// <summary>
    /// Adds increase to the bomb whose info matches; a negative value consumes. When the count
    /// drops to 0 or below, every later slot moves one step left and index ends as the number of
    /// bombs left. With slots A, B, C and B used up, C moves to slot 1, slot 2 is cleared and index
    /// is 2.
    /// </summary>
    protected void RefreshBomb(BaseInfo info, int increase) {
        if (info == null) return;
        for (int i = 0; i < _BombInfos.Count; ++i) {
            if (_BombInfos[i].unit != null && _BombInfos[i].unit.info == info) {
                _BombInfos[i].unit.num += increase;
                if (_BombInfos[i].unit.num > 0) {
                    _BombInfos[i].Reset(_BombInfos[i].unit);
                } else {
                    int index = i;
                    for (; index + 1 < _BombInfos.Count; ++index) {
                        if (_BombInfos[index + 1].unit != null) {
                            _BombInfos[index].Reset(_BombInfos[index + 1].unit);
                        } else {
                            _BombInfos[index].Reset(null);
                            break;
                        }
                    }
                    _BombInfos[index].Reset(null);

                    if (_CurrentButton != null) {
                        _CurrentButton.UnSelect();
                        _CurrentButton = null;
                    }
                    ResetBombPanel(index, false);
                }

                // With no unit and no bomb left there is nothing more to deploy, so dispatching
                // ends.
                if (_UnitInfos.Count == 0 || _UnitInfos[0].unit == null) {
                    if (_BombInfos.Count == 0 || _BombInfos[0].unit == null) {
                        MainProcedure.GetGameLevel().endDispatch(true);
                    }
                }
                // Only the first slot whose info matches is changed.
                break;
            }
        }
    }

    /// <summary>
    /// Plays every assigned alpha tween in the direction given by b.
    /// </summary>
    protected void setAlpha(bool b) {
        for(int i = 0;i<m_FormAlpha.Length;i++) {
            m_FormAlpha[i].Play(b);
        }
    }

    /// <summary>
    /// index is the number of occupied bomb slots. Zero hides the whole bomb panel. One to three
    /// disables dragging and springs the panel back to its origin, and four or more leaves it
    /// draggable. When flag is true, the slots from index onward are also emptied.
    /// </summary>
    protected void ResetBombPanel(int index, bool flag) {
        if (index == 0) {
            m_BombContrainer.parent.gameObject.SetActive(false);
            return;
        } else {
            m_BombContrainer.parent.gameObject.SetActive(true);
        }
        if (index < 4) {

            m_BombContrainer.GetComponent<UIDraggablePanel>().enabled = false;
            if (m_BombContrainer.GetComponent<SpringPanel>() != null) {
                m_BombContrainer.GetComponent<SpringPanel>().target = Vector3.zero;
                m_BombContrainer.GetComponent<SpringPanel>().enabled = true;
            }
        } else {
            m_BombContrainer.GetComponent<UIDraggablePanel>().enabled = true;
        }

        if (flag) {
            for (int i = index; i < _BombInfos.Count; ++i) {
                _BombInfos[i].Reset(null);
            }
        }
    }

    /// <summary>
    /// Clones the unit template into the container and lays slots out left to right, 84 units apart
    /// starting at -316, so the third slot sits at x -148.
    /// </summary>
    protected void AddUnit() {
        GameObject obj = Instantiate(m_WarriorBase) as GameObject;
        obj.transform.parent = m_WarriorContainer;
        obj.transform.localPosition = new Vector3(-316 + _UnitInfos.Count * 84, 0.0f, 0);
        obj.SetActive(true);
        obj.transform.localScale = Vector3.one;

        _UnitInfo u = new _UnitInfo(obj.transform);
        _UnitInfos.Add(u);
        u.button.onPress = BePressed;
        u.button.onPressArg = u;
    }

    /// <summary>
    /// This version only sets up dragging for index filled slots and empties the slots after them.
    /// Dragging is on from nine slots up; unitList is left to overrides that fill the slots.
    /// </summary>
    protected virtual void RefreshUints(int index, UnitList unitList) {
        if (index < 9) {
            m_WarriorContainer.GetComponent<UIDraggablePanel>().enabled = false;
            if (m_WarriorContainer.GetComponent<SpringPanel>() != null) {
                m_WarriorContainer.GetComponent<SpringPanel>().target = Vector3.zero;
                m_WarriorContainer.GetComponent<SpringPanel>().enabled = true;
            }
        } else {
            m_WarriorContainer.GetComponent<UIDraggablePanel>().enabled = true;
        }

        for (int i = index; i < _UnitInfos.Count; ++i) {
            _UnitInfos[i].Reset(null, false);
        }
    }

    /// <summary>
    /// Same count change and left shift as RefreshBomb, applied to unit slots. While shifting, a
    /// unit whose info tag is 0 is redisplayed as a hero.
    /// </summary>
    protected void RefreshUint(BaseInfo info, int increase) {
        if (info == null) return;
        for (int i = 0; i < _UnitInfos.Count; ++i) {
            if (_UnitInfos[i].unit != null && _UnitInfos[i].unit.info == info) {
                _UnitInfos[i].unit.num += increase;
                if (_UnitInfos[i].unit.num > 0) {
                    _UnitInfos[i].Reset(_UnitInfos[i].unit, false);
                } else {
                    int index = i;
                    for (; index + 1 < _UnitInfos.Count; ++index) {
                        if(_UnitInfos[index+1].unit != null) {
                            bool flag = (_UnitInfos[index + 1].unit.info.getTag() == 0);
                            _UnitInfos[index].Reset(_UnitInfos[index + 1].unit, flag);
                        } else {
                            _UnitInfos[index].Reset(null, false);
                            break;
                        }
                    }
                    _UnitInfos[index].Reset(null, false);

                    if (_CurrentButton != null) {
                        _CurrentButton.UnSelect();
                        _CurrentButton = null;
                    }
                    // index is the number of units left; below nine the strip stops dragging and
                    // springs back.
                    if (index < 9) {
                        m_WarriorContainer.GetComponent<UIDraggablePanel>().enabled = false;
                        SpringPanel p = m_WarriorContainer.GetComponent<SpringPanel>();
                        if (p != null) {
                            p.target = Vector3.one;
                            p.enabled = true;
                        }
                    } else {
                        m_WarriorContainer.GetComponent<UIDraggablePanel>().enabled = true;
                    }
                }

                // Dispatching ends only while a mission is current, once neither a unit nor a bomb
                // remains.
                if(GameData.Mission.Now != null) {
                    if (_UnitInfos[0].unit == null) {
                        if (_BombInfos.Count == 0 || _BombInfos[0].unit == null) {
                            MainProcedure.GetGameLevel().endDispatch(true);
                        }
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Slots are kept packed from the left, so an empty first slot means no units remain; at least
    /// one slot must exist.
    /// </summary>
    public bool isUnitEmpty() {
        return _UnitInfos[0].unit == null;
    }

    /// <summary>
    /// Hooks for subclasses; this class reacts to neither selection nor presses.
    /// </summary>
    protected virtual void Select(object arg) {

    }

    protected virtual void BePressed(object arg, bool isPress) {

    }

    /// <summary>
    /// Returns the first unit slot's object, or null before any slot has been added.
    /// </summary>
    public GameObject getArmGameObject(int index) {
        if (_UnitInfos.Count <= 0) return null;
        return _UnitInfos[0].obj;
    }
    /// <summary>
    /// Resets the game level's camera when a level is running.
    /// </summary>
    protected void CameraReset(object obj) {
        GameLevel level = MainProcedure.GetGameLevel(); 
        if(level != null) {
            level.ResetCamera();
        }
    }
}
