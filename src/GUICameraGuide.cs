/*
 * Shows a guide mask that closes on click, but only after it has been open for just over a second.
 */
using UnityEngine;

public class GUICameraGuide : MonoBehaviour 
{
    public UIButton Mask;
    float Ticktime = 0;
    bool CanClose = false;
	// Use this for initialization
	void Start () 
    {
        Mask.onClick = Close;
	}
	
	void Update()
	{
        // The flag is set the frame after Ticktime passes 1, since the check runs before the
        // increment.
        if (!CanClose && Ticktime > 1)
            CanClose = true;
        Ticktime += Time.deltaTime;
	}

    void Close(object arg)
    {
        if (!CanClose)
            return;
        gameObject.SetActive(false);
        GameLevel_Experience gameLevel = (GameLevel_Experience)MainProcedure.GetGameLevel();
    }
}
