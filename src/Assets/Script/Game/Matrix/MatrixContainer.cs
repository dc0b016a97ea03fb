/*
 * Drives a grid of child MatrixObject cells plus one city cell. Start binds children named
 * Matrix_00, Matrix_01 and so on, gives each its index as ID, and shows or hides it by matrixType.
 * changeTactic picks where tacticInfo comes from for that matrixType and scene, and for mission
 * types it starts the matching mission. Cells are then filled in batches: Reset zeroes a counter,
 * each LoadMatrix call refreshes up to five cells from tacticInfo and the city last, and
 * GetLoadProcess reports the fraction done.
 */
using UnityEngine;
using System.Collections;

public class MatrixContainer : MonoBehaviour
{
	public int matrixSize;
    /// <summary>
    /// LoadMatrix counter: values below matrixSize are grid slots, matrixSize means the city is
    /// next, and matrixSize + 1 means loading is done.
    /// </summary>
    private int currentLoadMatri;
	//阵形类型，决定阵形动作效果
	public MT_TYPE matrixType;

	//阵形战术配置信息
	public TacticInfo tacticInfo;

	//选中阵行
	private MatrixObject mSeleted;

	private bool actionRefreshAll;

	//所有子阵行
	private MatrixObject[] matrixList;

	private MatrixObject matrixCity;

	//对应的场景ID
	private int SceneID;

	//阵形左下角坐标
	public float minX = -32.5f;
	public float minY = -22.5f;

	//阵形长宽
	public float Wide_X = 55;
	/// <summary>
	/// The defaults keep Wide_X = Piece_X × matWide_X (11 × 5 = 55) and Wide_Y = Piece_Y ×
	/// matWide_Y (9 × 5 = 45).
	/// </summary>
	public float Wide_Y = 45;

	//行列个数
	public int Piece_X=11;
	public int Piece_Y=9;

	//子阵形长宽
	public float matWide_X = 5;
	public float matWide_Y = 5;


	void Start()
	{

		//子阵形列表
		matrixList = new MatrixObject[matrixSize];
		//加载所有子阵形
		for (int i = 0; i < matrixSize; i++)
		{
			string matrixname;
			// Names are padded to two digits: i = 3 gives Matrix_03 and i = 12 gives Matrix_12.
			if (i < 10)
			{
				matrixname = "Matrix_0" + i;
			}
			else
			{
				matrixname = "Matrix_" + i;
			}

			// FindChild returns null for a missing child, so a misnamed child makes this line
			// throw.
			matrixList[i] = transform.FindChild(matrixname).gameObject.GetComponent<MatrixObject>();
			matrixList[i].ID = i;

			//阵形类型对应阵形动作
			switch (matrixType)
			{
				case MT_TYPE.MT_MAIN:
					matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
                case MT_TYPE.MT_SELF:
                    matrixList[i].setState(MatrixState.Matrix_Show);
                    break;
                case MT_TYPE.MT_OTHER:
                    matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
				case MT_TYPE.MT_COPY:
					matrixList[i].setState(MatrixState.Matrix_Hide);
					break;
				case MT_TYPE.MT_COPYEDITOR:
					matrixList[i].setState(MatrixState.Matrix_Show);
					break;
				case MT_TYPE.MT_EXPERIENCE:
					matrixList[i].setState(MatrixState.Matrix_Hide);
					break;
                case MT_TYPE.MT_PERSONALBOSS:
                    matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
                case MT_TYPE.MT_WORLDBOSS:
                    matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
                case MT_TYPE.MT_OTHERTACTIC:
                    matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
				case MT_TYPE.MT_DEFEND:
					matrixList[i].setState(MatrixState.Matrix_Show);
					break;
				case MT_TYPE.MT_LEAGUETACTIC:
					matrixList[i].setState(MatrixState.Matrix_Show);
					break;
                case MT_TYPE.MT_LEAGUETACTICVIEW:
                    matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
                case MT_TYPE.MT_LEAGUEINVADE:
                    matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
                case MT_TYPE.MT_LEAGUESIEGE:
                    matrixList[i].setState(MatrixState.Matrix_Hide);
                    break;
			}
		}

		//加载资源
		matrixCity = transform.FindChild("MatrixCity").gameObject.GetComponent<MatrixObject>();
		// ID -1 keeps the city apart from grid IDs 0 to matrixSize - 1.
		matrixCity.ID = -1;
		matrixCity.setState(MatrixState.Matrix_Hide);
	}
	//选中阵行
	public void selectMatrix(MatrixObject mat)
	{
		// The old cell is unselected first so its state material comes back before the new
		// highlight; passing null clears the selection, and the event below is still pushed with a
		// null entry.
		if (mSeleted != null)
		{
			mSeleted.unSelected();
			mSeleted = null;
		}
		
		mSeleted = mat;
        
		if (mSeleted != null)
		{
			mSeleted.selected();
		}
		//显示选中反馈人物属性
		ArrayList vec = new ArrayList();
		vec.Add(mSeleted);
		EventSystem.PushEvent("GUI_WARRIORARRANGE_REFRESHMATRIX", vec);
	}
	//根据索引获取子阵形
	public MatrixObject getMatrixObject(int index)
	{
		if (index < 0 || index >= matrixList.Length)
		{
			return null;
		}
		return matrixList[index].GetComponent<MatrixObject>();
	}
	//获取城市
	public MatrixObject getMatrixCity()
	{
		return matrixCity;
	}
	//刷新阵形
	public void changeTactic(int scene)
	{
		//不刷新无效场景
		if (scene < 0 || scene > 2)
		{
			return;
		}
		// SceneID is stored before the switch, so it is already set when a mission receives this
		// container.
		SceneID = scene;
		// Only tacticInfo changes here; cells are rebuilt by Reset plus LoadMatrix or by
		// RefreshMatrixObject. For mission types, tacticInfo is assigned before onMissionStart
		// runs.
		switch (matrixType)
		{
			//创建场景主界面
			case MT_TYPE.MT_MAIN:
				tacticInfo = GameData.Tactic.GetTacticInfo(SceneID);
				break;
			//人物布阵界面
			case MT_TYPE.MT_SELF:
				// The cast requires the current game level to be a GameLevel_Tactic; otherwise it
				// throws InvalidCastException.
				tacticInfo = ((GameLevel_Tactic)MainProcedure.GetGameLevel()).GetTacticTemp();
				break;
			//攻打其他玩家界面
			case MT_TYPE.MT_OTHER:
				tacticInfo = GameData.Invade.GetInvadeInfo(SceneID);
				GameData.Mission.InvadeMission.onMissionStart(this);
				break;
			//副本战斗显示每一波敌人
			case MT_TYPE.MT_COPY:
				tacticInfo = GameData.Copy.GetCopyInfo(SceneID);
				GameData.Mission.CopyMission.onMissionStart(this);
				break;
			//副本编辑器
			case MT_TYPE.MT_COPYEDITOR:
				tacticInfo = GameData.Copy.GetCopyInfo(SceneID);
				break;
			//经验副本
			case MT_TYPE.MT_EXPERIENCE:
				tacticInfo = GameData.Copy.GetCopyInfo(SceneID);
				GameData.Mission.ExperienceMission.onMissionStart(this);
				break;
            //个人BOSS
            case MT_TYPE.MT_PERSONALBOSS:
                tacticInfo = GameData.Copy.GetCopyInfo(SceneID);
                GameData.Mission.PersonalBossMission.onMissionStart(this);
                break;
            //世界BOSS
            case MT_TYPE.MT_WORLDBOSS:
                tacticInfo = GameData.Copy.GetCopyInfo(SceneID);
                GameData.Mission.WorldBossMission.onMissionStart(this);
                break;
            case MT_TYPE.MT_OTHERTACTIC:
                tacticInfo = GameData.Tactic.GetOtherTacticInfo(SceneID);
                break;
			//防守战术
			case MT_TYPE.MT_DEFEND:
				tacticInfo = GameData.Defend.GetDefendTactic();
				break;
			case MT_TYPE.MT_LEAGUETACTIC:
				tacticInfo = ((GameLevel_LeagueTactic)MainProcedure.GetGameLevel()).GetTacticTemp();
				break;
            //查看联盟成员战术
            case MT_TYPE.MT_LEAGUETACTICVIEW:
                tacticInfo = GameData.League.Battle.GetLeagueTactic(scene);
                break;
            //联盟战打联盟
            case MT_TYPE.MT_LEAGUEINVADE:
                tacticInfo = GameData.Invade.GetInvadeInfo(SceneID);
                GameData.Mission.LeagueStrike.onMissionStart(this);
                break;
            case MT_TYPE.MT_LEAGUESIEGE:
                tacticInfo = GameData.League.Battle.GetSiegeTactic();
                GameData.Mission.LeagueSiege.onMissionStart(this);
                break;
		}
		
	}
    //循环加载阵形
    public void Reset()
    {
        currentLoadMatri = 0;

    }
    public void LoadMatrix()
    {
        // At most five steps run per call. With matrixSize 12, the first call loads slots 0-4 and
        // the second loads 5-9. The third loads 10 and 11 and then the city, leaving the counter
        // at 13, so later calls do nothing until Reset.
        for (int i = 0; i < 5; i++)
        {
            if (currentLoadMatri == matrixSize)
            {
                matrixCity.RefreshMatrix(tacticInfo.city);
                currentLoadMatri++;
                return;
            }
            if (currentLoadMatri < matrixSize)
            {
                RefreshMatrixObject(currentLoadMatri);
                currentLoadMatri++;
            }
        }

    }
    //加载进度
    public float GetLoadProcess()
    {
        // The city counts as one more step: with matrixSize 12, the first LoadMatrix gives 5 / 13
        // ≈ 0.38 and the city's step gives 13 / 13 = 1.
        float p = (float)currentLoadMatri / (float)(matrixSize + 1);
        return p;
    }

    //刷新阵形
    public void RefreshMatrixObject(int slot)
    {
        // A null tacticInfo, a slot outside 0 to matrixSize - 1 or a null cell returns early and
        // leaves the cell's current AIs as they are.
        if (tacticInfo == null)
        {
            return;
        }
        //排除越界时返回
        if (slot < 0 || slot >= matrixSize)
        {
            return;
        }
        //获取阵位信息
        TacticCell cell = tacticInfo.cells[slot];
        if (cell == null)
        {
            return;
        }
        //刷新子阵形
        matrixList[slot].RefreshMatrix(cell);
    }

    //获取战场ID
    public int getSceneID()
    {
        return SceneID;
    }
    //获取阵形大小
    public int getMatrixSize()
    {
        return matrixSize;
    }

    //隐藏整个阵形
    public void HideAllMatrix()
    {
        // Only grid cells change here; the city keeps its state.
        for (int i = 0; i < matrixSize; i++)
        {
            matrixList[i].setState(MatrixState.Matrix_Hide);
        }

    }
    //显示整个阵形
    public void ShowAllMatrix()
    {
        for (int i = 0; i < matrixSize; i++)
        {
            matrixList[i].setState(MatrixState.Matrix_Show);
        }

    }
}
