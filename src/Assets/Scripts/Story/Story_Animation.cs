/*
 * Story screen that steps through a list of UI prefabs. Each loaded object replaces the previous
 * one under panel, and its button click loads the next, until the list is used up and Stop runs.
 */
using UnityEngine;

public class Story_Animation : Story_Base
{
    public UIPanel panel;

    int index; 

    GameObject current;

    protected override void onCreate()
    {

    }

    protected override void onPlay()
    {
        LoadAnimation();
    }

    public override void onTick()
    {

    }

    protected override void onStop()
    {
       
    }

    void AnimationNext(object arg)
    {
        Story_AnimationInfo info = (Story_AnimationInfo)_StoryInfo;
        // Past the last entry the screen stops, which also ends the story entry.
        if (index >= info.anim_data.Count)
        {
            Stop();
            return;
        }
        GUISystem.Open(info.anim_data[index], delegate(GameObject objUI)
        {
            if (current != null)
            {
                Destroy(current);
                current = null;
            }

            current = objUI;
            if (current != null)
            {
                current.transform.parent = panel.transform;
                current.transform.localScale = Vector3.one;
                current.transform.localPosition = Vector3.zero;
                UIButton btn = current.GetComponent<UIButton>();
                // Each loaded object's own button advances the sequence, so every prefab needs a
                // UIButton.
                btn.onClick = AnimationNext;
                current.SetActive(true);
                // index moves only inside the load callback, after the object has been placed.
                ++index;
            }

        }

        );

    }

    void LoadAnimation()
    {
        index = 0;
        AnimationNext(0);
    }
}
