/*
 * Shows and hides the loading bar around chosen network request/response pairs. ProList maps a
 * first 8-bit protocol value to the list of second values that need a bar. OpenLoading reads those
 * two values from an outgoing event, and if the pair is listed it stores them and opens the bar.
 * CloseLoading closes the bar only for an event whose first value is the stored one plus one, with
 * the same second value or any second value when -1 is stored.
 */
using UnityEngine;
using System.Collections;

public class GDLoadingControl : GDBase {

	/// <summary>
	/// -10 marks that no pair is waiting; Clear puts both fields back to it.
	/// </summary>
	private int	proValue = -10;
	private int opValue = -10;
	public Hashtable ProList = new Hashtable();
	private GameObject LoadObj;
	public GDLoadingControl()
	{
		InitProList();
	}
	
	public override void Initialize ()
	{

	}
	
	
	public void InitProList()
	{
		SetLoad(53,5);//登录
		SetLoad(84,4);//新手任务1
		SetLoad(84,5);//新手任务2
		SetLoad(84,6);
		SetLoad(84,0);
		SetLoad(84,2);
		SetLoad(84,1);
		SetLoad(84,3);	
		SetLoad(119,0);
		SetLoad(119,2);
		SetLoad(119,1);
		SetLoad(53,0);
		SetLoad(65,1);
		SetLoad(105,14);
		SetLoad(105,15);
		SetLoad(88,4);
		SetLoad(48,33);
		SetLoad(48,17);
		SetLoad(48,49);
		SetLoad(48,65);
		SetLoad(50,1);
		SetLoad(50,2);
		SetLoad(50,3);
		SetLoad(48,19);
		SetLoad(48,20);
		SetLoad(65,9);
		// The bound is inclusive, so 129 gets the 67 second values 0 through 66.
		for(int i=0;i<=66;i++)
			SetLoad(129,i);//仓库	
	}

	public void SetLoad(int provalue, int opvalue)
	{
		// Registering the same pair twice adds the value to the list twice; Contains still matches
		// it.
		if(ProList.ContainsKey(provalue))
    	{
       		ArrayList al = (ArrayList)ProList[provalue];
       		al.Add(opvalue);
    	}else
    	{
       		ArrayList al = new ArrayList();
       		al.Add(opvalue);
        	ProList.Add(provalue,al);
    	}
	}
	
	public void OpenLoading(NetEvent evt)
	{
		// No bar is opened while a GameObject named "Login" exists.
		if(GameObject.Find("Login") != null){
			return;
		}
		ArrayList al = new ArrayList();
		int pro = evt.getInt(NetEvent.Int_F8);
		if(ProList.ContainsKey(pro))
    	{
			al = (ArrayList)ProList[pro];
			if(al == null)
			{
				proValue = pro;
				opValue = -1;
				GameData.Loading.OpenLoading();
			}else{
				// The second Int_F8 read takes the next value after pro, so the two reads must
				// stay in this order.
				int op = evt.getInt(NetEvent.Int_F8);
		        if (al.Contains(op))
		        {
					proValue = pro;
					opValue = op;
		            GameData.Loading.OpenLoading();
				}
			}
		}
		// Seeking back to 0 after the header reads puts the event at its start again for its later
		// readers.
		evt.seek(0);
	}
	
	public void CloseLoading(NetEvent evt)
	{
	
		int pro = evt.getInt(NetEvent.Int_F8);
		// Example: after OpenLoading stored (84, 4), a reply reading 85 then 4 closes the bar and
		// clears the state; 85 then 5 leaves it open.
		if(pro == (proValue+1))
		{
			if(opValue == -1)
			{
				GameData.Loading.CloseLoading();
				Clear();
			}else if (opValue == (evt.getInt(NetEvent.Int_F8)))
			{
				GameData.Loading.CloseLoading();
				Clear();
			}
		}
		evt.seek(0);
		
	}
	
	public void Clear()
	{
		opValue = -10;
		proValue = -10;
		LoadObj = null;
	}
	
	void Start () 
	{

	}
	
	void Update ()
	{

	}
}
