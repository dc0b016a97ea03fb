/*
 * Runs camera fly-through paths. TrackPath.Reset samples the TrackPoint markers into a flat list
 * of CameraPoints, with each segment a cubic Bezier from one marker through its right handle and
 * the next marker's left handle. The camera then calls TrackNext each frame, which moves its
 * look-at point toward the current point and copies that point's distance, pitch and direction.
 * TrackNext returns false after the last point, and TrackEnd snaps the camera to the final point
 * and destroys the path object. Reset must run before TrackNext, as it does in GenTrackPath.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode()]
public class TrackHand : MonoBehaviour {
    public LineRenderer line;
    public Transform left;
    public Transform right;

    void Update()
    {
    }
}

[ExecuteInEditMode()]
public class TrackPath : MonoBehaviour {
	private List<CameraPoint> 	trackPoints = new List<CameraPoint>();
	private CameraMain 			cam;
	public TrackPoint[] 	trackList;
	private int 				index = 0;
	public float 				speed = 10.5f;

	void Start () {
		AudioSource ados = GetComponent<AudioSource>();
		if(ados != null){
			ados.volume = GameData.Config.getUIVolume();
		}
	}
	
	void Update () {
	}

	public static TrackPath GenTrackPath(CameraMain cam, int id)
	{
		TrackPath path = Generator.GenerateTrackPath(id);
		if(path == null)
		{
			return null;
		}
		path.Reset(cam);
		return path;
	}

	public void Reset(CameraMain camera)
	{
		index = 0;
		trackPoints.Clear();
		// With no markers or no camera the list stays empty, so TrackNext returns false at once.
		if(trackList.Length == 0)
		{
			return ;
		}
		cam = camera;
		if(cam == null)
		{
			return ;
		}
		{
			CameraPoint point = new CameraPoint();
			point.position 	= trackList[0].transform.position;
			point.distance  = trackList[0].distance;
			point.direction = trackList[0].direction;
			point.pitch     = trackList[0].pitch;
			point.speed		= trackList[0].speed;
			trackPoints.Add(point);
			trackList[0].gameObject.SetActive(false);
		}
		for(int i = 1; i < trackList.Length; ++i){
			trackList[i].gameObject.SetActive(false);
			
			trackPoints.AddRange(trackList[i].calLine(trackList[i-1]));
		}
		
		cam.m_LookAt = trackPoints[0].position;
		
	}
	
	public bool TrackNext() {
		if(index == trackPoints.Count)
		{
			return false;	
		}
		
		cam.m_LookAt = 
			Vector3.MoveTowards(cam.m_LookAt, trackPoints[index].position, 
			    Time.deltaTime * trackPoints[index].speed);
		
		cam.m_Distance 	= trackPoints[index].distance;
		cam.m_Pitch 	= trackPoints[index].pitch;
		cam.m_Direction = trackPoints[index].direction;
		
		// MoveTowards lands exactly on the point once the step covers the gap, so exact equality
		// is what advances the index.
		if(cam.m_LookAt == trackPoints[index].position)
		{
			index ++;
		}
		return true;
	}
	
	public void TrackEnd(){
		if(trackPoints.Count > 0)
		{	
			CameraPoint endPoint = trackPoints[trackPoints.Count-1];
			cam.m_LookAt = endPoint.position;
			cam.m_Distance = endPoint.distance;
			cam.m_Pitch = endPoint.pitch;
			cam.m_Direction = endPoint.direction;
			Destroy(gameObject);
		}
	}
}

public class TrackPoint : MonoBehaviour{
	public Transform left;
	public Transform right;
	
	//Camera
	public float distance;
	public float direction;
	public float pitch;
	//TrackSpeed
	public float speed;

	public LineRenderer line;
	public int size = 10;
	
	public List<CameraPoint> calLine(TrackPoint front)
	{
		List<CameraPoint> ret = new List<CameraPoint>();
		
		line.SetVertexCount(size + 1);
		
		for(int i = 0; i <= size; ++i)
		{
			// With size 10 there are 11 samples at t = 0, 0.1 … 1. The t = 0 sample is the
			// previous marker, already in the list, so 10 points are added. Camera values are
			// lerped linearly in t while the position follows the curve.
			float t = (float)i / (float)size;
			Vector3 outPoint = 
				Mathf.Pow((1 - t), 3) * front.transform.position +
				Mathf.Pow((1 - t), 2) * 3 * t * front.right.position +
				Mathf.Pow(t, 2) * (1 - t) * 3 * left.position +
				Mathf.Pow(t, 3) * transform.position;
			
			line.SetPosition(i, outPoint);

			CameraPoint camPoint = new CameraPoint();
			camPoint.position = outPoint;
			camPoint.distance = Mathf.Lerp(front.distance, distance , t);
			camPoint.direction = Mathf.Lerp(front.direction, direction , t);
			camPoint.pitch = Mathf.Lerp(front.pitch, pitch , t);
			camPoint.speed = speed;
			if(t != 0)
			{
				ret.Add(camPoint);
			}
 		}
		
		return ret;
	}

	public void Show()
	{
		line.enabled = true;
	}

	public void Hide()
	{
		line.enabled = false;
	}
}
