/// <summary>
/// An enhancement that starts ongoing behaviour when applied. It marks itself applied, fires
/// OnTrigger once unless m_isTriggerOnceWhenApply is false, and then calls OnStart.
/// </summary>
public abstract class PeriodicEnhancement : Enhancement
{
    protected bool m_isApplied;

    protected abstract void OnStart();
        
    protected bool m_isTriggerOnceWhenApply = true;
    protected PeriodicEnhancement()
    {
    }

    protected override void OnApplyToPlayer(Player player)
    {
        m_isApplied = true;

        if (m_isTriggerOnceWhenApply)
        {
            OnTrigger();
        }

        OnStart();
    }
}
