//-----------------------------------------------------------------
// Action: the handler of one server message (NetWork registers one per
// WC_* protocol). In the global namespace, so that it wins over
// System.Action in the files that use System.
//-----------------------------------------------------------------
public class Action
{
	public virtual bool execute(Session session, NetEvent evt)
	{
		return false;
	}
}
