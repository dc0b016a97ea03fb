/*
 * Holds the weapon bind transforms, with index 0 for the left and 1 for the right, and getBind
 * returns null past the array's end.
 */
using UnityEngine;

public class Locators : MonoBehaviour {
	public const byte LEFTWEAPON = 0;
	public const byte RIGHTWEAPON = 1;
	public const byte MAX_LOCATORS = 2;
	public Transform[] _Binds;

	public Transform getBind(byte index)
	{
		if(index >= _Binds.Length || index < 0)
		{
			return null;
		}
		return _Binds[index];
	}
}
