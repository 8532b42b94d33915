/// <summary>
/// An enhancement whose effect runs once, right when it is applied to a player.
/// </summary>
public abstract class InstantEnhancement : Enhancement
{
    protected InstantEnhancement()
    {
    }

    protected override void OnApplyToPlayer(Player player)
    {
        OnTrigger();
    }
}
