using UnityEngine;
public class GUIReportReturn : MonoBehaviour 
{
    private UIButton m_Return;

	// Use this for initialization
	void Start () 
    {	
	}
	
	// Update is called once per frame
	void Update () 
    {	
	}

    private void OnEnable()
    {
        m_Return = gameObject.GetComponent<UIButton>();
        m_Return.onClick = ReportReturn;
    }

    /// <summary>
    /// 报告返回，ui跳转关闭
    /// </summary>
    /// <param name="arg"></param>
    private void ReportReturn(object arg)
    {
        EventSystem.PushEvent("GUI_BATTLEREPORT_END");
    }
    
}
