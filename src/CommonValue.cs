/// <summary>
/// Shared physics layer indices, used both for layer comparisons and as shift counts for masks,
/// plus a score-to-money factor.
/// </summary>
public static class CommonValue
{

    public static int Layer_Default;
    public static int Layer_Boundary = 11;
    public static int Layer_Player = 12;
    public static int Layer_Bullet = 13;
    public static int Layer_Enemy = 14;
    public static int Layer_TargetScanner = 15;
    
    public static float Score2MoneyFactor = 100f;
}
