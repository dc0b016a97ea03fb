using UnityEngine;

/// <summary>
/// Camera limits. The defaults keep minDistance 13 &lt; minRegDistance 15 &lt; maxRegDistance 40
/// &lt; maxDistance 43.
/// </summary>
public class City : MonoBehaviour
{

	//x轴范围
	public Vector2 rangeX;
	//z轴范围	
	public Vector2 rangeZ;
	//抬头视角0
	public float maxPitch;
	//抬头视角2
	public float minPitch;

	
	//镜头广角最远范围
	public float maxDistance = 43.0f;
	//有效范围最远
	public float maxRegDistance = 40.0f;
	//有效范围最近
	public float minRegDistance = 15.0f ;
	//镜头广角最近距离  
	public float minDistance = 13.0f;

}
