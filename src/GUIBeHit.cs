/*
 * Animates a floating label, such as a hit number, that drifts, scales and then fades away. Start
 * places it at XPos/YPos and derives a per-second scale step. Each Update runs the lifetime check,
 * then the fade, then the transform update. After lifeTime seconds of real time, the label's alpha
 * falls to zero over disappearTime seconds and the object destroys itself.
 */
using UnityEngine;

public class GUIBeHit : MonoBehaviour {
    private float startTime;
    public float lifeTime = 3.0f;
    private bool beginDisappear;
    public float disappearTime = 3.0f;

    public float YSpeed = 1.0f;
    public float XSpeed;
    public float XAcceleration;
    public float YAcceleration;
    public float XPos = 10;
    public float YPos;

    public float ScaleTime = 1.5f;
    public float ScaleStartSize = 1.0f;
    public float ScaleEndSize = 2.0f;
    Vector3 EndScale = Vector3.zero;
    Vector3 deltaScale = Vector3.zero;

    private UILabel label;

	// Use this for initialization
    void Start()
    {
        startTime = Time.realtimeSinceStartup;
        label = this.GetComponent<UILabel>();

        if (null == label)
        {
            // Falls back to a child named Text when the object itself has no label.
            label = this.transform.Find("Text").GetComponent<UILabel>();
        }
        if (null == label)
        {
            GameObject.Destroy(this.gameObject);
        }

        Vector3 pos = transform.localPosition;
        Vector3 scale = this.transform.localScale;
        pos.x = XPos;
        pos.y = YPos;
        EndScale = scale * ScaleEndSize;
        transform.localPosition = pos;
        transform.localScale = scale * ScaleStartSize;
        if (ScaleTime != 0)
            deltaScale = (ScaleEndSize * scale - ScaleStartSize * scale) / ScaleTime;
        else
            deltaScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
        updateLifeTime();
        updateDisapper();
        updateTransform();
	}

    void updateLifeTime()
    {
        // Uses real time, so the lifetime ignores the time scale; the fade below uses scaled delta
        // time.
        if (Time.realtimeSinceStartup - startTime > lifeTime)
        {
            beginDisappear = true;
        }
    }

    void updateDisapper()
    {
        if (beginDisappear)
        {
            if (disappearTime > 0)
            {
                label.alpha -= Time.deltaTime / disappearTime;
                if (label.alpha <= 0)
                {
                    GameObject.Destroy(this.gameObject);
                }
            }
            else
            {
                // A zero or negative disappearTime removes the label at once.
                GameObject.Destroy(this.gameObject);
            }
        }
    }
    /// <summary>
    /// 改变位置
    /// </summary>
    void updateTransform()
    {
        Vector3 pos = transform.localPosition;
        Vector3 scale = this.transform.localScale;
        // Speeds and accelerations are applied per frame, not per second, so the drift depends on
        // frame rate.
        pos.x += XSpeed;
        pos.y += YSpeed;
        XSpeed += XAcceleration;
        YSpeed += YAcceleration;

        if (ScaleTime > 0)
        {
            ScaleTime -= Time.deltaTime;
            scale += Time.deltaTime * deltaScale;
            // Clamps to EndScale in the direction of growth or shrink, so an overshooting frame
            // stops exactly at the target.
            if (deltaScale.x < 0)
            {
                if (scale.x < EndScale.x)
                    scale = EndScale;
            }
            else
            {
                if (scale.x > EndScale.x)
                    scale = EndScale;
            }
        }
       
        transform.localPosition = pos;
        transform.localScale = scale;
    }
}
