/*
 * Blinks to a random point on a circle of MaxCircleRadius around the world origin.
 */
using UnityEngine;

/// <summary>
/// 随机瞬移者
/// </summary>
public class RandomCircleBlinkMover : BlinkMover
{

    
    public float MaxCircleRadius = 10;

    protected override Vector3 CalculateBlinkDestination()
    {
        return Random.insideUnitCircle.normalized*MaxCircleRadius;
    }
}
