/*
 * Tracks the single loading-bar GameObject that the GUI system hands back in its open callback, so
 * one call can destroy it and another can ask whether one is shown.
 */
using UnityEngine;

public class GDLoading
{
	GameObject _Loading;
	public void OpenLoading(string dic)
	{
		CloseLoading();
		GameObject guiObj = null;
		// Closing first keeps at most one tracked bar; the Dic text replaces the label only when
		// the lookup is non-empty.
		GUISystem.Open("GUILoadingBar", (GameObject objUI) =>{guiObj = objUI;
			if(guiObj != null){
				GUILoading info = guiObj.GetComponent<GUILoading>();
				string dicText = Dic.get(dic);
				if(dicText != string.Empty){
					info.info.text = dicText;
				}
			}
			_Loading = guiObj;
		});
	}
	
	public void OpenLoading()
	{
		CloseLoading();
		GameObject guiObj = null;
		GUISystem.Open("GUILoadingBar_1", (GameObject objUI) =>{guiObj = objUI;
			_Loading = guiObj;
		});
	}

	public void CloseLoading()
	{
		if(_Loading != null){
			GameObject.Destroy(_Loading);
		}
		_Loading = null;
	}

	public bool IsOpen()
	{
		return (_Loading != null);
	}

}
