// The host: the army's, the formations', the campaign's and the battles' screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeBattleScreens()
	{
	}
}
