/*
 * Groups one preconstructed instance of each mission-state class as public fields, alongside Now,
 * which starts null and is never assigned here. Initialize does nothing, so these instances
 * persist across it.
 */
using System.Net.Sockets;

#region	gd

public class GDMission : GDBase
{
	public GSMission				Now				= null;
	public GSInvadeMission			InvadeMission	= new GSInvadeMission();
	public GSCopyMission			CopyMission		= new GSCopyMission();
	public GSExperienceMission 		ExperienceMission= new GSExperienceMission();
	public GSPersonalBossMission	PersonalBossMission = new GSPersonalBossMission();
	public GSWorldBossMission		WorldBossMission= new GSWorldBossMission();
	public GSDefendMission 			DefendMission	= new GSDefendMission();
	public GSLeagueStrikeMission	LeagueStrike	= new GSLeagueStrikeMission();
	public GSLeagueSiegeMission		LeagueSiege		= new GSLeagueSiegeMission();

	public GDMission()
	{
	}

	public override void Initialize()
	{
	}
}

#endregion		//!gd
