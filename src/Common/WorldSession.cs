//-----------------------------------------------------------------
// WorldSession: the session with the world server.
// state: 0 not connected, 1 connected, 2/3 authenticated (ActionWorldAuthRes)
//-----------------------------------------------------------------
public class WorldSession : Session
{
	public int state = 0;

	public override void onConnected(NetClient client)
	{
		Logger.LogInfo("WorldSession : connected");
		state = 1;
		GameData.Login.onConectWorld();
	}

	public override void onException(NetException ne)
	{
		Logger.LogError("WorldSession : " + ne.Message);
		// NetClient reports failures after closing or while not connected, so state returns to 0
		// and loading is closed.
		if (!isConnected())
		{
			state = 0;
			GameData.Loading.CloseLoading();
		}
	}
}
