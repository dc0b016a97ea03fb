/*
 * Groups the league subsystems under one object and holds the member picked for an operation
 * popup.
 */
using System.Collections;

public class GDLeague : GDBase
{
    public const int MAXOP = 67;
    public LeagueMemberInfo opInfo;
    public ArrayList setRoleArgs;

    public GDLeague_Battle Battle = new GDLeague_Battle();
    public GDLeague_Manager Manager = new GDLeague_Manager();
    public GDLeague_Kingdom Kingdom = new GDLeague_Kingdom();
    public GDLeague_Event Event = new GDLeague_Event();
    public GDLeague_Unit Unit = new GDLeague_Unit();

    /// <summary>
    /// Initializes Battle, Manager, Kingdom and Event, then clears opInfo and setRoleArgs.
    /// </summary>
    public override void Initialize()
    {
        Battle.Initialize();
        Manager.Initialize();
        Kingdom.Initialize();
        Event.Initialize();

        opInfo = null;
        setRoleArgs = null;
    }

    /// <summary>
    /// Only types 0 and 1 are accepted, opening GUILeague_OP_0 or GUILeague_OP_1; opInfo is set
    /// before GUISystem.Open is called.
    /// </summary>
    public void OpenOP(int type, LeagueMemberInfo info)
    {
        if (type < 0 || type > 1)
        {
            return;
        }

        opInfo = info;
        GUISystem.Open("GUILeague_OP_" + type.ToString());
    }
}
