/*
 * Runs an editor level for copy layouts. Once the resource manager raises RESOURCE_INITIALIZE, it
 * resets the skill, bullet, impact and AI systems, wires the save, load, tactic and arrange
 * buttons, and starts the game. Clicking a matrix selects it, shows a note marker on it and slides
 * open an arrange panel listing its four unit slots. Dragging the selected matrix moves its AIs
 * over the terrain and, on release over another matrix, asks GameData.Tactic to move the tactic.
 * Loading a copy fills a select panel with one button per container entry; pressing one adds that
 * entry to the selected matrix's tactic cell, and pressing an arrange slot removes it, with each
 * change written to both the cell and the copy's XML through GameData.Copy.
 */
using UnityEngine;

public class Editor_Copy : GameLevel
{
    protected GameObject mMySelf;
    protected GameObject mTarget;

    public SkillSystem m_SkillSystem;
    public ImpactSystem m_ImpactSystem;
    public BulletSystem m_BulletSystem;
    public CharacterContainer m_BulletContainer;

    public GameObject m_Matrix_Note;
    /// <summary>
    /// Matrix selected by the last click, or null when nothing is selected; drag handling, the
    /// arrange panel and BePressed and SubInfo all act on it.
    /// </summary>
    MatrixObject _LockMatrix;
    /// <summary>
    /// True only after a press on the already selected matrix whose tactic cell place is above
    /// zero; while true, drags move that matrix's AIs instead of the camera.
    /// </summary>
    bool _BeginDrag;

    System.Xml.XmlDocument m_XmlDoc;

    System.Collections.Generic.List<BaseInfo> m_BaseInfoList = new System.Collections.Generic.List<BaseInfo>();

    public override string GetUIName()
    {
        return string.Empty;
    }

    public override void onCreate()
    {
        // The handler is registered before initialize is called, so a listener already exists when
        // the notification is raised.
        EventSystem.NotifyEvent("RESOURCE_INITIALIZE", OnEvent);
        ResourceManager.getSingleton().initialize(GameData.Login.mResourceUrl, this);
    }

    void OnEvent(string evtStr, System.Collections.ArrayList args)
    {
        // Unsubscribing first keeps a repeated RESOURCE_INITIALIZE event from running the level
        // setup a second time.
        EventSystem.RemoveEvent("RESOURCE_INITIALIZE", OnEvent);
        onResourceManagerInitialize();
    }

    void onStreamNodeLoaded()
    {
    }

    void onServerNodeLoaded()
    {
    }

    public GameObject _WarriorsArrangePanel;
    public GameObject _WarriorsSelectPanel;

    /// <summary>
    /// TweenPosition.Toggle flips direction, so this flag records the current state and lets
    /// ShowArrange toggle only when the requested state differs.
    /// </summary>
    bool _ArrangeOpen = false;
    TweenPosition _ArrangeSlider;

    public UIButton _SaveButton;
    public UIButton _LoadButton;
    public UIInput _CopyNameInput;

    public UIButton[] _TacticButton;
    public UIButton[] _ArrangeButton;

    void onResourceManagerInitialize()
    {
        _ArrangeSlider = _WarriorsArrangePanel.GetComponent<TweenPosition>();

        // Static shared by every MatrixObject, pointed at the defense container for this level.
        MatrixObject.s_MatrixContainer = m_DefContainer;

        AI_Trap.s_ShowTrapAwake = true;

        // Each system is reset with its own level key before the environment and tactic are loaded
        // below.
        Attribute.reset("Att_Level");
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");

        AIObject.reset(m_AtkContainer, m_DefContainer);

        LoadEnvironmentByScene(0);

        // The note marker stays hidden until a matrix is selected, and tactic 0 is shown first.
        m_Matrix_Note.SetActive(false);
        m_MatrixContainer.changeTactic(0);

        _SaveButton.onClick = SaveCopy;
        _LoadButton.onClick = LoadCopy;

        // Each tactic button passes its own index through onClickArg, which SwitchTactic casts
        // back to int.
        _TacticButton[0].onClick = SwitchTactic;
        _TacticButton[0].onClickArg = 0;

        _TacticButton[1].onClick = SwitchTactic;
        _TacticButton[1].onClickArg = 1;

        _TacticButton[2].onClick = SwitchTactic;
        _TacticButton[2].onClickArg = 2;

        // The four arrange buttons match a matrix's unit slots 0 to 3; clicking one removes that
        // slot's unit through SubInfo(object).
        for (int i = 0; i < 4; ++i)
        {
            _ArrangeButton[i].onClick = SubInfo;
            _ArrangeButton[i].onClickArg = i;
        }

        StartGame();
    }

    public override void onStartGame()
    {
    }

    public override void onTick()
    {
        // Only the skill, bullet and impact systems are advanced each tick, in that order.
        m_SkillSystem.onTick();
        m_BulletSystem.onTick();
        m_ImpactSystem.onTick();
    }

    public override void onStopGame()
    {
    }

    public override void onDestroy()
    {
        GameData.Tactic.onDestroyLevel();
    }

    public override void onMouseDown()
    {
        MatrixObject mat = hitMatrix();

        // A drag can start only when the press lands on the matrix that an earlier click already
        // selected; any other press leaves onMouseDrag on its camera-pan path.
        if (_LockMatrix != null && mat == _LockMatrix && mat.getTacticCell().GetPlace() > 0)
        {
            _BeginDrag = true;
        }
    }

    public override void onMouseStationary()
    {

    }

    public override void onMouseUp()
    {
        MatrixObject mat = hitMatrix();

        // A hit on a matrix with a non-negative ID toggles selection: the selected one is cleared
        // and any other is selected. A miss, or a negative ID, clears the selection and ends
        // dragging.
        if (mat != null && mat.ID >= 0)
        {
            if (_LockMatrix == mat)
            {
                selectMatrixObject(null);
                _BeginDrag = false;
            }
            else
            {
                selectMatrixObject(mat);
            }
        }
        else
        {
            selectMatrixObject(null);
            _BeginDrag = false;
        }
    }

    public override void onMouseDrag(Vector2 delta)
    {
        // The AIs are moved only while a drag that began on the selected matrix is active and that
        // matrix has AIs; every other drag pans the camera by the screen delta.
        if (_BeginDrag && _LockMatrix != null && _LockMatrix.getAICount() > 0)
        {
            //移动AI偏移位置
            RaycastHit hit = new RaycastHit();
            if (GetStaticPos(out hit, mTerrainMask))
            {
                // The terrain hit is flattened to the ground plane: x and z become the 2D
                // position, and height is dropped.
                Vector2 pos = new Vector2(hit.point.x, hit.point.z);

                _LockMatrix.changeAIsPosition(pos);
            }
        }
        else
        {
            m_Camera.GetComponent<CameraMain>().move(delta);
        }
    }

    public override void onMouseDragEnd()
    {
        if (_BeginDrag && _LockMatrix != null)
        {
            // The AIs go back to their resting positions before the move request, whether or not
            // the move is accepted.
            _LockMatrix.resetAIsPostion();

            //战阵调整
            MatrixObject mat = hitMatrix();
            // Selection follows the tactic to its new matrix only when the request succeeds;
            // otherwise the old selection stays.
            if (mat != null && mat.ID >= 0 && GameData.Tactic.RequestMoveTactic(_LockMatrix.ID, mat.ID))
            {
                selectMatrixObject(mat);
            }

            _BeginDrag = false;
        }
    }

    public override void onScaleCamera(float delta)
    {
        m_Camera.GetComponent<CameraMain>().scale(delta);
    }

    public override void onPitchCamera(float delta)
    {
    }

    public override void onDirectionCamera(float delta)
    {
    }

    public override MatrixObject getMatrixObject(int index)
    {
        return m_MatrixContainer.getMatrixObject(index);
    }

    public override void selectMatrixObject(MatrixObject mat)
    {
        _LockMatrix = mat;

        m_MatrixContainer.selectMatrix(_LockMatrix);

        if (_LockMatrix == null)
        {
            m_Matrix_Note.SetActive(false);

            ShowArrange(false);
        }
        else
        {
            m_Matrix_Note.SetActive(true);
            // The marker is placed once, when the matrix is selected.
            m_Matrix_Note.transform.position = _LockMatrix.transform.position;

            ShowArrange(true);

            RefreshArrange();
        }
    }

    public override void refreshMatrixObject(int slot)
    {
        m_MatrixContainer.RefreshMatrixObject(slot);
    }

    public override void onChangeCity(City city)
    {
    }

    MatrixObject hitMatrix()
    {
        RaycastHit hit;
        Vector3 position = Input.mousePosition;
        Ray ray = m_Camera.ScreenPointToRay(position);
        // Only colliders on layer 11 are tested, up to 100 units from the camera. The first hit's
        // MatrixObject is returned, which is null if that object has none.
        LayerMask mask = (LayerMask)(1 << 11);
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100, mask.value))
        {
            GameObject obj = hit.collider.gameObject;
            MatrixObject mat = obj.GetComponent<MatrixObject>();
            return mat;
        }

        return null;
    }

    void RefreshArrange()
    {
        // Slots without a unit hide their button, so only filled slots can be clicked for removal.
        for (int i = 0; i < 4; ++i)
        {
            Unit u = _LockMatrix.GetUnit(i);
            if (u != null)
            {
                _ArrangeButton[i].transform.FindChild("GUIWarrior_Icon").GetComponent<UISprite>().spriteName = u.info.GetIcon();
                // The label reads name, then x, then count; a unit with num 3 shows its name
                // followed by x3.
                _ArrangeButton[i].transform.FindChild("GUIWarrior_Name").GetComponent<UILabel>().text = u.info.GetName() + "x" + u.num.ToString();
                _ArrangeButton[i].gameObject.SetActive(true);
            }
            else
            {
                _ArrangeButton[i].gameObject.SetActive(false);
            }
        }
    }

    void ShowArrange(bool show)
    {
        if (_ArrangeOpen != show)
        {
            _ArrangeSlider.Toggle();
            _ArrangeOpen = show;
        }
    }

    void BePressed(object arg)
    {
        // Without a selection the press is ignored; otherwise the pressed container index is added
        // to the selected matrix's tactic slot.
        if (_LockMatrix == null) return;

        int index = (int)arg;

        AddInfo(_LockMatrix.getTacticCell().slot, index);
    }

    void SubInfo(object arg)
    {
        int slotPos = (int)arg;                                 //4槽位索引，0～3；

        Unit u = _LockMatrix.GetUnit(slotPos);                  //通过4槽位索引获得目标信息指针；

        if (u != null)
        {
            int index = GameData.Copy.Container.getIndex(u.info);   //通过信息指针，查询对应的容器索引；

            if (index >= 0)
            {
                SubInfo(_LockMatrix.getTacticCell().slot, index);   //战术槽位索引，容器索引；
            }
        }
    }

    /// <summary>
    /// Updates three places in turn (the tactic cell in memory, the matrix view for that slot and
    /// the copy's XML), then redraws the arrange buttons so a newly filled slot shows up.
    /// </summary>
    void AddInfo(int slot, int index)
    {
        int id = m_MatrixContainer.getSceneID();

        BaseInfo info = GameData.Copy.Container.getByIndex(index);

        TacticInfo tactic = GameData.Copy.GetCopyInfo(id);

        TacticCell cell = tactic.cells[slot];

        cell.addBaseInfo(info);

        m_MatrixContainer.RefreshMatrixObject(slot);

        GameData.Copy.addInfoToXml(id, slot, index);

        RefreshArrange();
    }

    /// <summary>
    /// Mirror of AddInfo: it removes the entry from the cell, refreshes the slot view, records the
    /// removal in XML and redraws the arrange buttons.
    /// </summary>
    void SubInfo(int slot, int index)
    {
        int id = m_MatrixContainer.getSceneID();

        BaseInfo info = GameData.Copy.Container.getByIndex(index);

        TacticInfo tactic = GameData.Copy.GetCopyInfo(id);

        TacticCell cell = tactic.cells[slot];

        cell.subBaseInfo(info);

        m_MatrixContainer.RefreshMatrixObject(slot);

        GameData.Copy.subInfoToXml(id, slot, index);

        RefreshArrange();
    }

    void AddBaseInfo(int index, BaseInfo info)
    {
        GameObject warrior = null;

        // The button is set up in the GUISystem.Open callback; index is captured so each button
        // later passes its container index to BePressed.
        GUISystem.Open("GUIWarrior", (GameObject objUI) =>
        {
            warrior = objUI;

            warrior.transform.parent = _WarriorsSelectPanel.transform;
            // Buttons sit in a row 84 units apart starting at x = -316, so index 0 is at -316 and
            // index 4 is at 20.
            warrior.transform.localPosition = new Vector3(-316 + index * 84, 0, 0);
            warrior.SetActive(true);
            warrior.transform.localScale = Vector3.one;

            UISprite sprite = warrior.transform.FindChild("GUIWarrior_Icon").GetComponent<UISprite>();
            UILabel label = warrior.transform.FindChild("GUIWarrior_Name").GetComponent<UILabel>();

            sprite.spriteName = info.GetIcon();
            label.text = info.GetName() + "\nLv." + info.level;

            warrior.GetComponent<UIButton>().onClick = BePressed;
            warrior.GetComponent<UIButton>().onClickArg = index;
        });
    }

    void LoadCopy(object arg)
    {
        // The input text is parsed as the number of the copy to load.
        int index = int.Parse(_CopyNameInput.text);

        GameData.Copy.loadCopy(index);

        // The loaded copy's city scene 0 is entered before the load-finished UI event is pushed.
        string city_scene = GameData.Copy.GetCityScene(0);
        ChangeCity(city_scene);
        EventSystem.PushEvent("GameLevel_UI_LoadFinish");

        // Adds one select button per container entry of the loaded copy.
        for (int i = 0, max = GameData.Copy.Container.getCount(); i < max; ++i)
        {
            BaseInfo info = GameData.Copy.Container.getByIndex(i);
            AddBaseInfo(i, info);
        }

        // Each load starts on tactic 0.
        SwitchTactic(0);
    }

    void SaveCopy(object arg)
    {
        GameData.Copy.saveXml();
    }

    void SwitchTactic(object arg)
    {
        int tactic = (int)arg;

        m_MatrixContainer.changeTactic(tactic);
    }

    public override AIObject GetFinalTarget()
    {
        // The final target is the first AI of the city matrix.
        return m_MatrixContainer.getMatrixCity().getAI(0);
    }
}
