/*
 * Runs a level that shows a league tactic in its city scene. onCreate takes the scene ID from the
 * league battle data, resets the shared attribute, skill, bullet, impact and AI systems with this
 * level's systems and containers, hides the matrix note object, and changes to the city named
 * after that ID. onChangeCity then loads the environment for the same ID. Each tick advances the
 * skill, bullet and impact systems. Drags either move the locked matrix's AIs or pan the camera,
 * and the other camera inputs go to CameraMain.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameLevel_ViewLeagueTactic : GameLevel
{
    //--------------------------------------------------
    protected GameObject mMySelf = null;
    protected GameObject mTarget = null;

    public SkillSystem m_SkillSystem;
    public ImpactSystem m_ImpactSystem;
    public BulletSystem m_BulletSystem;
    public CharacterContainer m_BulletContainer;
    //--------------------------------------------------

    //--------------------------------------------------
    public GameObject m_Matrix_Note;
    //--------------------------------------------------

    MatrixObject _LockMatrix = null;
    bool _BeginDrag = false;

    public override string GetUIName()
    {
        return "GUIViewLeagueTacticInLevel";
    }

    public override void OnLoadUIFinish(ArrayList arg)
    {
        GameObject objUI = null;
        objUI = (GameObject)arg[0];
    }

    public override void onCreate()
    {
        // m_SceneID has to be set first, because both the city name built below and onChangeCity's
        // environment load read it.
        m_SceneID = GameData.League.Battle.GetSceneID();

        // These are static assignments and resets, so they run before the city change and replace
        // whatever state a previous level left in them.
        MatrixObject.s_MatrixContainer = m_DefContainer;
        AI_Trap.s_ShowTrapAwake = false;
        Attribute.reset("Att_Level");
        Skill.reset(m_SkillSystem, "Skill_Level");
        Bullet.reset(m_BulletSystem, m_BulletContainer, "Bullet_Level");
        ImpactObject.reset(m_ImpactSystem, "Impact_Level");
        AIObject.reset(m_AtkContainer, m_DefContainer);

        //----------------------------------------------------------------------
        m_Matrix_Note.SetActive(false);


        //----------------------------------------------------------------------
        string scene = "City_" + m_SceneID.ToString();
        // For example, scene ID 3 gives "City_3".
        ChangeCity(scene);
    }
    public override void onStartGame()
    {
      }

    public override void onTick()
    {
        // The skill, bullet and impact systems advance in this fixed order on every tick.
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
    }

    void Return(object arg)
    {
        GUISystem.Return();
    }

    // Mouse Opreator
    public override void onMouseStationary()
    {
    }
    public override void onMouseUp()
    {
    }
    public override void onMouseDrag(Vector2 delta)
    {
        // AIs move only when a drag has begun, a matrix is locked and that matrix holds at least
        // one AI. In every other case, including a locked but empty matrix, the drag pans the
        // camera.
        if (_BeginDrag && _LockMatrix != null && _LockMatrix.getAICount() > 0)
        {
            RaycastHit hit = new RaycastHit();
            // If the terrain raycast misses, nothing moves and the camera does not pan either. On
            // a hit, the point's x and z become the AIs' 2D position and its height is dropped.
            if (GetStaticPos(out hit, mTerrainMask))
            {
                _LockMatrix.changeAIsPosition(new Vector2(hit.point.x, hit.point.z));
            }
        }
        else
        {
            m_Camera.GetComponent<CameraMain>().move(delta);
        }
    }
    public override void onMouseDragEnd()
    {
    }

    public override void onScaleCamera(float delta)
    {
        m_Camera.GetComponent<CameraMain>().scale(delta);
    }

    public override void onPitchCamera(float delta)
    {
        m_Camera.GetComponent<CameraMain>().pitch(delta);
    }
    public override void onDirectionCamera(float delta)
    {
        m_Camera.GetComponent<CameraMain>().direction(delta);
    }

    public override MatrixObject getMatrixObject(int index)
    {
        return m_MatrixContainer.getMatrixObject(index);
    }

    public override void refreshMatrixObject(int slot)
    {
        m_MatrixContainer.RefreshMatrixObject(slot);
    }

    public override void onChangeCity(City city)
    {
        LoadEnvironmentByScene(m_SceneID);
    }

    public MatrixObject getSelectMatrix()
    {
        return _LockMatrix;
    }

    public override AIObject GetFinalTarget()
    {
        // The final target is the AI at index 0 of the container's city matrix.
        return m_MatrixContainer.getMatrixCity().getAI(0);
    }
}
