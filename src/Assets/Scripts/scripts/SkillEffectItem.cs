/*
 * Runs a timed effect slot. update first waits BeginSinceAction seconds of accumulated frame time,
 * then create asks Generator for the model under the Binding child of Parent, and the callback
 * stores that model and starts its lifetime. Actived is 0 while waiting, 1 once the model is
 * requested and 2 once the object exists; after LastTime seconds stop destroys it, and a negative
 * LastTime keeps it alive.
 */
using System;
using UnityEngine;

public class EffectItem
{
	public Transform Parent = null;
	public GameObject Effect = null;
	public int ModelID = -1;
	public string Binding = string.Empty;
	public float ActionTickTime = (float)0;
	public float BeginSinceAction = (float)0;
	public float TickTime = (float)0;
	public float LastTime = (float)0;
	public int Actived = 0;
	public float EffectSpeed = 1;
	
	public EffectItem(Transform parent)
	{
		Parent = parent;
		Effect = null;
		ModelID = -1;
		Binding = string.Empty;
		ActionTickTime = (float)0;
		BeginSinceAction = (float)0;
		TickTime = (float)0;
		LastTime = (float)0;
		Actived = 0;
		EffectSpeed = 1;
	}
	 
	public void create()
	{
		Generator.ModelInfo info = new Generator.ModelInfo();
		info.mModelID = ModelID;
		info.mParent = Parent.Find (Binding);
        info.mPosition = Vector3.zero;
		Actived = 1;

		Generator.Generate(info, delegate(GameObject obj){
			Effect = obj;
			TickTime = (float)0;
			Actived = 2;
			//设置速度
			if(EffectSpeed != 1)
			{
				SetEffectSpeed(Effect.transform);
			}
			Effect.AddComponent<SoundControl>();
		});
	}

	// 递归设置特效中所有拥有关键动画的速率
	public void SetEffectSpeed(Transform t) {
		//粒子
		if (t.particleSystem != null) {
			t.particleSystem.playbackSpeed = EffectSpeed;
		}
		//动作
		if (t.animation != null) {
			t.animation[t.animation.clip.name].speed = EffectSpeed;
		}
		// Walks every descendant so that nested particle systems and animations all take
		// EffectSpeed.
		if (t.childCount > 0) {
			for (int i = 0; i < t.childCount; ++i) {
				Transform child = t.GetChild(i);
				SetEffectSpeed(child);
			}
		}
	}
	
	public void stop()
	{
		if(null != Effect)
		{
			UnityEngine.Object.Destroy(Effect);	
		}
	}
	
	public void update()
	{
		if(Actived == 2)
		{
			TickTime += Time.deltaTime;
			if(LastTime < 0)
			{
				//生命周期无限
			}
			else if(TickTime > LastTime)
			{
				stop();
			}
		}
		else
		{
			ActionTickTime += Time.deltaTime;
			// Actived 1 blocks a second request until the generator's callback runs.
			if((ActionTickTime > BeginSinceAction) && (Actived != 1))
			{
				create();
			}
		}
	}
}
