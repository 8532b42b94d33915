/// <summary>
/// Base class for player upgrades. Subclasses supply the text (name, description, effect), the
/// trigger behaviour and the saved constructor arguments, and the public wrappers call these
/// protected hooks. ApplyToPlayer stores the player in m_master before OnApplyToPlayer runs, so
/// every hook can use it. ConvertToSave records the runtime class name and its parameters.
/// ConvertFromSave resolves that name with Type.GetType and calls the constructor whose parameters
/// match the saved array.
/// </summary>
public abstract class Enhancement
{
    protected Player m_master;

    protected abstract void OnTrigger();

    protected abstract void OnApplyToPlayer(Player player);

    protected abstract void OnDestroy();

    protected abstract object[] GetSavedParams();

    protected abstract string OnGetName();

    protected abstract string OnGetDesc();

    protected abstract string OnGetEffect();

    public abstract EnhancementSettingConfig.EEnhancementType GetEnhancementType();

    protected Enhancement()
    {       
    }

    public static Enhancement ConvertFromSave(EnhancementSave save)
    {
        string enhancementName = save.EnhancementType;
        // Only the short class name is saved, so this lookup finds types without a namespace in
        // the calling assembly. An unresolved name yields null, and CreateInstance then throws.
        System.Type type = System.Type.GetType(enhancementName);
        Enhancement enhancement = (Enhancement)System.Activator.CreateInstance(type, save.SavedParams);
        return enhancement;
    }

    public string GetEffect()
    {
        return OnGetEffect();
    }

    public string GetDesc()
    {
        return OnGetDesc();
    }

    public string GetName()
    {
        return OnGetName();
    }

    public int GetLevel()
    {//Player upgrade Level
        // Levels are keyed by the enhancement type cast to int. A type with no stored entry counts
        // as level 0.
        if (Singleton<PlayerSave>.Instance.GetGameSaveData().EnhancementLevelDict.ContainsKey((int)GetEnhancementType()))
        {
            return Singleton<PlayerSave>.Instance.GetGameSaveData().EnhancementLevelDict[(int)GetEnhancementType()];
        }
        else
        {
            return 0;
        }
    }

    public void ApplyToPlayer(Player player)
    {
        // Must be set before OnApplyToPlayer, because instant and periodic subclasses trigger
        // right away through m_master.
        m_master = player;
        OnApplyToPlayer(player);
    }

    public EnhancementSave ConvertToSave()
    {
        EnhancementSave save = new EnhancementSave() { EnhancementType = this.GetType().Name, SavedParams = GetSavedParams() };
        return save;
    }

    public void Destroy()
    {
        OnDestroy();
    }

   
}
