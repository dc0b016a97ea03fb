/*
 * Holds the list of skills, and each call to onTick ticks every listed skill that is active and
 * has a caster. AddSkill runs onCreate before adding a skill to the list. RemoveSkill runs
 * onDestroy at once but defers removal to the start of the next onTick, because changing an
 * ArrayList during its foreach throws InvalidOperationException.
 */
using UnityEngine;
using System.Collections;

public class SkillSystem : MonoBehaviour
{
    private ArrayList mSkillArray = new ArrayList();
    private ArrayList mRemoveArray = new ArrayList();

    private void Start()
    {
        mSkillArray.Clear();
        mRemoveArray.Clear();
    }

    public void onTick()
    {
        CleanRemoveList();

        foreach (Skill skill in mSkillArray)
        {
            if(skill.isActive() && skill.caster != null)
            {
                skill.onTick();
            }
        }
    }

    public void AddSkill(Skill obj)
    {
        obj.onCreate();
        mSkillArray.Add(obj);
    }

    public void RemoveSkill(Skill obj)
    {
        obj.onDestroy();
        mRemoveArray.Add(obj);
    }
    
    public void CleanRemoveList()
    {
        foreach (Skill obj in mRemoveArray)
        {
            mSkillArray.Remove(obj);
        }
        
        mRemoveArray.Clear();
    }
}
