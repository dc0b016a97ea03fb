/*
 * Instantiates HUD templates by type index under this object and tracks each resulting GUIHud.
 * Every frame, HUDs whose target is gone are destroyed and removed, and the rest are repositioned
 * with m_MainCamera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIHudContainer : MonoBehaviour {
	public Camera m_MainCamera;
	public GameObject[] m_HudBaseList;
	
	List<GUIHud> m_HudList = new List<GUIHud>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		int count = m_HudList.Count;
		// Walking backwards keeps the indexes still to visit valid while RemoveAt shifts later
		// entries.
		for (int i = count - 1; i >= 0; i--)
		{
			GUIHud item = m_HudList[i];
			if (item.isEmpty())
			{
				item.destroy();
				m_HudList.RemoveAt(i);
			}
			else
			{
				item.update(m_MainCamera);
			}
		}
	}
	
	public GameObject GenHud(GameObject obj,int type)
	{
		if (obj == null)
		    return null;
		
		GameObject result = null;
		
		// Any exception, such as a type index outside m_HudBaseList, is logged and yields null.
		try
		{
			result = (GameObject)Instantiate(m_HudBaseList[type]);
			result.SetActive(true);
			result.transform.parent = transform;
			result.transform.localPosition = Vector3.zero;
			result.transform.localRotation = Quaternion.identity;
			result.transform.localScale = Vector3.one;
			
			GUIHud hud = result.GetComponent<GUIHud>();
			if (hud == null)
			    return null;
			hud.set(obj);
			
			m_HudList.Add(hud);
		}
		catch (Exception e)
		{
			string Msg = "GUI Hud Container HUD error : \n " + e.Message + "\n" + e.StackTrace;
			Logger.LogError(Msg);
			
			return null;
		}
		
		return result;
	}
}
