// Message table ids that the event tabs open by name (GUIEvent_PersonalBoss, GUIEvent_Shake); free ids of the table
public class EGUIMessage
{
	public const int MO_BOSS_TOOMANY_START = 26;
	public const int MO_BOSS_START = 27;
	public const int MO_SHAKE_CANSTOP = 28;
	public const int MO_SHAKE_COST = 29;
}
