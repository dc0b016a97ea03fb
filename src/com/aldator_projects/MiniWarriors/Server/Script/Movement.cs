/*
 * Moves a transform in a straight line across the ground at a set speed while keeping it on the
 * terrain. startMove fixes the target, direction and velocity; Update then advances the transform
 * each frame, re-samples terrain height plus an optional offset, and snaps to the target and stops
 * once it has travelled past it. getTerrainHeight is a static downward raycast behind every height
 * lookup here.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    CharacterController mController;

    private bool mIsMoving = false;			// is moving

    private Vector2 mTargetPos = Vector2.zero;					// move to position
    private Vector2 mLastPos = Vector2.zero;						// the position when start move

    private Vector3 mDir = Vector3.zero;
    private Vector3 mSpeed = Vector3.zero;

    private float mDeltaHeight;

    // Use this for initialization
    void Start()
    {
        mController = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!mIsMoving)
            return;

        // 移动到目标点
        Vector3 position = transform.position + mSpeed * Time.deltaTime;
        position.y = getTerrainHeight(new Vector2(position.x, position.z)) + mDeltaHeight;
        // With a zero offset setPosition re-samples the terrain and lands on it; a nonzero offset
        // keeps the raised height through setVec3Position.
        if (mDeltaHeight == 0.0f)
            setPosition(position);
        else
            setVec3Position(position);

        // Arrival is detected by overshoot: once the distance from the start point exceeds the
        // start-to-target distance, the transform snaps to the target at terrain height, dropping
        // any offset.
        if ((getTransformPos() - mLastPos).magnitude > (mTargetPos - mLastPos).magnitude)
        {
            setPosition(mTargetPos);
            stopMove();
        }
    }

    void OnDestroy()
    {

    }

    // Move to a position
    public void startMove(Vector2 curPos, Vector2 tarPos, float speed,bool IsLook)
    {
        if (speed <= 0)
            return;

        MoveAble mab = this.gameObject.GetComponent<MoveAble>();

        // The start point is the actual transform position, not curPos; curPos only fixes the
        // intended travel time.
        mLastPos = getTransformPos();
        mTargetPos = tarPos;

        float Distance = Vector2.Distance(curPos, tarPos);
        if (Distance <= 0)
            return;

        float d = Vector2.Distance(mLastPos, tarPos);
        // Speed is rescaled so the move takes as long as curPos to tarPos would at the given
        // speed, e.g. 10 units at speed 5 is 2 s, so starting 12 units away gives speed 6.
        speed = d / (Distance / speed);

        Vector2 dir = tarPos - getTransformPos();
        mDir = new Vector3(dir.x, 0, dir.y).normalized;      // caculate direction
        mSpeed = mDir * speed;               // caculate certain speed

        if(IsLook)
        transform.LookAt(new Vector3(tarPos.x, getTransformHeight(), tarPos.y));

        mIsMoving = true;
        // The offset is reset on every start, so setDeltaHeight must be called after startMove to
        // take effect.
        mDeltaHeight = 0.0f;
    }

    // Stop move
    public void stopMove()
    {
        if (mIsMoving)
        {
            mSpeed = Vector3.zero;				// stop it
            mIsMoving = false;
        }
    }

    /** Get transform2 position */
    public Vector2 getTransformPos()
    {
        return new Vector2(transform.position.x, transform.position.z);
    }

    /** Get transform height */
    public float getTransformHeight()
    {
        return transform.position.y;
    }

    /** Set position */
    public void setPosition(Vector2 pos)
    {
        float height = getTerrainHeight(pos);
        transform.position = new Vector3(pos.x, height, pos.y);
    }
    public void setVec3Position(Vector3 pos)
    {
        transform.position = pos;
    }
    public void setPosition(Vector3 pos)
    {
        setPosition(new Vector2(pos.x, pos.z));
    }
	/** Set Look At */
	public void setLookAt(Vector2 pos)
	{
		transform.LookAt(new Vector3(pos.x, transform.position.y, pos.y));
	}
    // Get the moving status
    public bool isMoving()
    {
        return mIsMoving;
    }

    // update speed
    public void upDataSpeed(float speed)
    {
        // Changes speed along the stored direction without touching the target; arrival still uses
        // the overshoot test.
        mSpeed = mDir * speed;
    }

    // delta height
    public void setDeltaHeight(float deltaH)
    {
        mDeltaHeight = deltaH;
    }


    public static float getTerrainHeight(Vector2 pos)
    {
        RaycastHit hit;
        // Only colliders on layer 8 are hit; the ray starts at height 100 and reaches 110 units,
        // down to -10, and a miss yields height 0.
        LayerMask layer = 1 << 8;
        Vector3 start = new Vector3(pos.x, 100.0f, pos.y);
        Vector3 dir = new Vector3(0.0f, -1.00f, 0.0f);

        if (Physics.Raycast(start, dir, out hit, 110.0f, layer.value))
            return hit.point.y;

        return 0.0f;
    }
}
