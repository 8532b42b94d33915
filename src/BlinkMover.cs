/*
 * Teleports an enemy that otherwise chases the player: subclasses pick the destination, StartBlink
 * lets the enemy veto it through an optional OnBlink(Vector3) method found by reflection, and
 * MovePos moves the enemy and re-aims it.
 */
using UnityEngine;
using System.Reflection;
public abstract class BlinkMover : FollowPlayerMover
{
    //======================
    //使用这个移动者的物体应该实现以下接口:
    //1.float MoveSpeed //移动速度
    //2.Rigidbody2D RigidBody
    //======================
    protected override void FollowPlayer()
    {
        base.FollowPlayer();

    }

    public virtual void StartBlink()
    {
        var dest=CalculateBlinkDestination();
        //=====calc blink dest=====
        
        System.Type t = m_targetEnemy.GetType();//获得类型  
        // GetMethod with only a type array matches public methods, and the cast below needs a bool
        // return; with no such method this is null and the blink goes ahead unconditionally.
        MethodInfo method = t.GetMethod("OnBlink",new System.Type[]{typeof(Vector3)});//获取方法  
        if(method!=null)
        {
          var ret = (bool)method.Invoke(m_targetEnemy, new System.Object[] { dest});//调用方法()里面的参数对应上面类  
          if (ret)
          {
            MovePos(dest);
          }

        }else{
          MovePos(dest);
        }
        
    }

    public virtual void MovePos(Vector3 destination)
    {
        //=====do blink=========
        transform.position = destination;
        CorrectUpDirect();
    }

    protected abstract Vector3 CalculateBlinkDestination();
}
