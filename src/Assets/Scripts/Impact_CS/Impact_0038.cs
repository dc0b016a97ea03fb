using UnityEngine;

public class Impact_0038:ImpactObject
{

    float height;
    float time;
    float deltaSpeed;
    float currentSpeed;
    float tickTime;
    int actionID = -1;
    Movement mMove;
    bool isEffect = true;
    public override void onCreate ()
    {

        if(target.info.getTag() == 1)
        {
            ArmInfo armInfo = (ArmInfo)target.info;
            if(armInfo.getArmType()!=(int)ArmType.eArmATK)
            {
                isEffect = false;
                return;
            }
        }
        if(target.info.getTag()!=0 && target.info.getTag()!=1)
        {
            isEffect = false;
            return;
        }
        if(target.isImnunoControl())
        {
            isEffect = false;
            return;
        }
        height = FLOAT(0);
        time = FLOAT(1);
        deltaSpeed = height*2/(time * time)*4;
        currentSpeed = deltaSpeed*time / 2;
        actionID = 10000101;
        target.mMove.stopMove();
        target.playAction(actionID,1.0f);
    }

    public override void onStop ()
    {
    }

    public override void onTick ()
    {
        if(!isEffect || target == null){
            ImpactObject.RemoveImpact(this);
            return;
        }
        tickTime += Time.deltaTime;

        if(target.transform.position.y > height)
        {
            target.transform.position = new Vector3(target.transform.position.x, height, target.transform.position.z);
            currentSpeed = 0;
            return;
        }

        target.transform.Translate(new Vector3(0,currentSpeed * Time.deltaTime, 0));
        currentSpeed -= deltaSpeed * Time.deltaTime;

        if(target.transform.position.y < 0)
        {
            target.transform.position = new Vector3(target.transform.position.x, 0, target.transform.position.z);
            ImpactObject.RemoveImpact(this);
            return;
        }
        if(tickTime > time)
        {
            SkillAction action = target.gameObject.GetComponent<SkillAction>();
            action.stopAction();
            target.transform.position = new Vector3(target.transform.position.x, 0, target.transform.position.z);
            ImpactObject.RemoveImpact(this);
            return;
        }
    }
}
