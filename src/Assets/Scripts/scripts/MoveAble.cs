/*
 * Base for moving objects: it holds a speed and a type tag set in Awake, runs onCreate at Start
 * and onUpdate each frame, and plays or stops clips on the Animation component.
 */
using UnityEngine;

public class MoveAble : MonoBehaviour
{
    /// <summary>
    /// Charactor divides this by 5 to get the Run clip's playback speed.
    /// </summary>
    public float D_Speed = 0;
	public int serial;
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

    void Awake()
    {
        ObjTag = "MoveAble";
    }
    public string ObjTag;
    
    //------------------------
    //envents methods
    public virtual void onCreate()
    {
    }
    
    public virtual void onUpdate()
    {
    }
    //-----------------------

    //------------------------
    //animation methods
	public void playAnim(string action, float speed)
    {
        Animation anim = gameObject.GetComponent<Animation>();
		anim[action].speed = speed;
		anim.Play(action);
    }

    public void stopAnim()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        anim.Stop();
    }
    //-------------------------
}
