/*
 * One cell of the formation grid: it shows a material for its MatrixState and holds the AI units
 * of its bound TacticCell. RefreshMatrix removes the old AIs and takes the Formation table row
 * whose id is the cell's AI count. It then spawns each AI at the cell's x/z centre plus the next
 * FX/FY offset from that row. The AIs and their offsets are kept in two parallel lists so the
 * group can be moved later. Selection sits on top of the state: selected swaps the material and
 * unSelected restores it from m_State.
 */
using UnityEngine;
using System.Collections;


public class MatrixObject : MonoBehaviour
{
    //提前声明所需材质
    public Material MatAdapter;
    public Material MatUnAdapter;
    public Material MatSelected;
    public Material MatDisable;
    public Material MatHide;

    //状态
    //可见，不可见，选中
    public MatrixState m_State;

    //类型
    //普通，装饰，箭头，城市
    public MatrixType m_Type;

    //ID
    public int ID;

	//阵形阵位AI生成器,静态使得所有阵形共用一个生成器
	public static CharacterContainer s_MatrixContainer;

    //绑定战术阵位(战术阵位只有一个),阵形可以有多个位置
    private TacticCell m_TacticCell;

    //是选中标志
    private bool m_IsSelected;

    /// <summary>
    /// Entry i here pairs with entry i of m_AIsPos, which holds the AI's offset from the cell
    /// centre; both are appended together in the spawn callback.
    /// </summary>
    private ArrayList m_AIs = new ArrayList();

    private ArrayList m_AIsPos = new ArrayList();


    //设置阵行状态
    public void setState(MatrixState state)
    {
        m_State = state;

        upDateState();
    }
    //获取主阵形状态
    public MatrixState getState()
    {
        return m_State;
    }
    //根据状态刷新材质
    private void upDateState()
    {
        switch (m_State)
        {
            case MatrixState.Matrix_Show:
                {
                    // With no bound cell, Show keeps whatever material is already on the renderer.
                    if (m_TacticCell == null)
                    {
                        return;
                    }

                    if (m_TacticCell.state == (int)TacticCellState.Matrix_Available)
                    {
                        gameObject.renderer.material = MatAdapter;
                    }
                    else
                    {
                        gameObject.renderer.material = MatUnAdapter;
                    }
                    break;
                }
            case MatrixState.Matrix_Hide:
                {
                    gameObject.renderer.material = MatHide;
                    break;
                }
            case MatrixState.Matrix_Disable:
                {
                    gameObject.renderer.material = MatDisable;
                    break;
                }
        }
    }

    //被选中时调用
    public void selected()
    {
        // Only the material changes, not m_State, so a later setState replaces the highlight.
        gameObject.renderer.material = MatSelected;
        m_IsSelected = true;
    }

    //取消选中时调用
    public void unSelected()
    {
        upDateState();
        m_IsSelected = false;
    }

    //刷新阵位
    public void RefreshMatrix(TacticCell cell)
    {
        //清除阵位
        Clean();

        // The cell is bound and the state updated before the null check, so a null cell still ends
        // with no AIs and no bound cell.
        m_TacticCell = cell;
        upDateState();


        if (cell == null)
        {
            return;
        }
        //阵形战斗单位数量
        int aiCount = cell.GetAICount();
        if (aiCount > 0)
        {
            // The row is chosen by the total AI count and needs FX/FY columns for offsets 0 to
            // aiCount - 1.
            DBCRecord pFormation = DBCManager.getDBC("Formation").getRecord("id", aiCount.ToString());
            //中心点
            Vector2 vecCenter = new Vector2(gameObject.transform.position.x, gameObject.transform.position.z);

            //生成AI
            int position_index = 0;
            // position_index runs across all units in order: units with 3 and 2 AIs take offsets
            // 0-2 and 3-4.
            for (int i = 0; i < cell.units.Length; i++)
            {
                Unit u = cell.units[i];
                if (u == null)
                {
                    continue;
                }
                for (int j = 0; j < u.num; j++)
                {
                    try
                    {
                        // pos is declared inside the loop, so each callback captures its own
                        // offset.
                        Vector2 pos = new Vector2(pFormation.get("FX" + position_index).floatVal(), pFormation.get("FY" + position_index).floatVal());
						AIObject.GeneratorAI(s_MatrixContainer, u.info, vecCenter + pos, (GameObject obj1) =>
                                {
                                    AIObject ai = obj1.GetComponent<AIObject>();
                                    m_AIs.Add(ai);
                                    m_AIsPos.Add(pos);

                                    ai.SetCellID(ID);

                                    if (GameData.Mission.Now != null)
                                    {
                                        GameData.Mission.Now.onGeneratorDefAI(ai);
                                    }
                                });
                    }
                    catch (System.Exception e)
                    {
                        // A failed spawn is logged and position_index still advances below, so
                        // later AIs keep their own offsets.
                        string str = "MatrixObject RefreshMatrix error : \n " + e.Message + "\n" + e.StackTrace;
                        Logger.LogError(str);
                    }
                    position_index++;
                }
            }

        }
        // upDateState above replaced the highlight, so a selected cell tells the GUI to refresh
        // and reapplies it.
        if (m_IsSelected)
        {
            //@刷新阵形战力
            ArrayList vec = new ArrayList();
            vec.Add(this);
            EventSystem.PushEvent("GUI_WARRIORARRANGE_REFRESHMATRIX", vec);
            selected();
        }
    }
    //清除阵位
    public void Clean()
    {
        foreach (AIObject _ai in m_AIs)
        {
            AIObject.RemoveAI(_ai);
        }
        m_AIs.Clear();
        m_AIsPos.Clear();
    }

    public Unit GetUnit(int index)
    {
        if (index < 0 || index >= m_TacticCell.units.Length)
        {
            return null;
        }
        return m_TacticCell.units[index];
    }

    public bool hasAIs()
    {
        if (m_AIs.Count > 0)
            return true;
        return false;
    }

    public void resetAIsPostion()
    {
        Vector2 vecCenter = new Vector2(gameObject.transform.position.x, gameObject.transform.position.z);

        for (int i = 0; i < m_AIs.Count; ++i)
        {
            AIObject ai = (AIObject)m_AIs[i];
            // Offsets are in the x/z plane, matching the centre built from transform.position x
            // and z.
            ai.mMove.setPosition(vecCenter + (Vector2)m_AIsPos[i]);
        }
    }

    public void changeAIsPosition(Vector2 pos)
    {
        for (int i = 0; i < m_AIs.Count; ++i)
        {
            AIObject ai = (AIObject)m_AIs[i];
            ai.mMove.setPosition(pos + (Vector2)m_AIsPos[i]);
        }
    }

    //返回阵位
    public TacticCell getTacticCell()
    {
        return m_TacticCell;
    }
    //返回AI数量
    public int getAICount()
    {
        return m_AIs.Count;
    }
    //返回战斗单位
    public AIObject getAI(int index)
    {
        if (index < 0 || index >= m_AIs.Count)
        {
            return null;
        }
        return (AIObject)m_AIs[index];
    }
}
