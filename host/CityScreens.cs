// The host: the main city's, the heroes' and the guide's screens as their prefabs hold them (Unity's part; see Program.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class HostMain
{
	static void ShapeCityScreens()
	{
	}
}
