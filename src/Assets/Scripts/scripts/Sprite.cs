using UnityEngine;

public class Sprite : MoveAble {
    void Awake(){
        ObjTag = "Sprite";
    }
    
    // Use this for initialization
    void Start ()
    {
		onCreate();
	}
	
	// Update is called once per frame
	void Update ()
    {
		onUpdate();

	}
    
    public void onCreate()
    {
        base.onCreate();
    }
    
    public void onUpdate (){
		base.onUpdate();
	}
}
