using UnityEngine;

/// <summary>
/// 远距离线性刷新
/// </summary>
public class FarLineSite : NearLineSite
{
}
