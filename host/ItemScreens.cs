// The host: the items', shop's, payment's, gacha's, events' and PVP/event battles' screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeItemScreens()
	{
	}
}
