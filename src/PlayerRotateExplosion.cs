/// <summary>
/// 改变玩家的旋转速度
/// </summary>
public class PlayerRotateExplosion : Explosion
{
    /// <summary>
    /// Sets how PlayerRotateFactor combines with the current factor. Multiple multiplies, Add adds
    /// and Set replaces. For example, with a current factor of 1 and the default -1, Multiple gives
    /// -1, Add gives 0 and Set gives -1.
    /// </summary>
    public enum ESetFactorType
    {
        Multiple,
        Add,
        Set,
    }
    /// <summary>
    /// 设置旋转系数的方式
    /// </summary>
    public ESetFactorType SetFactorType;
    /// <summary>
    /// 速度系数，默认-1，玩家反向
    /// </summary>
    public float PlayerRotateFactor = -1;
    protected override void OnTrigger()
    {
        // With no current player, the explosion does nothing.
        if(MainScene.Instance.CurrentPlayer!=null)
        {
            // The current factor is read before any change, for use by Add and Multiple.
            float factor = MainScene.Instance.CurrentPlayer.RotateFactor;
            if(SetFactorType==ESetFactorType.Set)
            {
                MainScene.Instance.CurrentPlayer.SetRotateFactor(PlayerRotateFactor);
            }
            else if(SetFactorType==ESetFactorType.Add)
            {
                MainScene.Instance.CurrentPlayer.SetRotateFactor(factor+PlayerRotateFactor);
            }
            else if(SetFactorType==ESetFactorType.Multiple)
            {
                MainScene.Instance.CurrentPlayer.SetRotateFactor(factor * PlayerRotateFactor);
            }
        }
    }
}
