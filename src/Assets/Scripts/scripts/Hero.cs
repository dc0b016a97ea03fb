/*
 * A character whose Awake sets the tag to Hero and which otherwise runs Charactor's create and
 * update.
 */
using UnityEngine;

public class Hero : Charactor {
	void Awake(){
		ObjTag = "Hero";
	}
	
	void Start ()
	{
		onCreate();
	}
	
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
