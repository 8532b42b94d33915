/*
 * Holds serialized enhancement configuration and combines it with per-type levels from the
 * PlayerSave singleton's save data to build Enhancement objects and prices. Level-limited types,
 * those before LVLimitedCount in the enum, are capped by the length of their config list, while
 * upgrade types build from their first config entry. Query methods build a list of types and pass
 * it to a shared helper that reads each level and calls GetEnhancement. Write methods fetch the
 * save data, change it and store it back with SetGameData.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

[System.Serializable]
public class EnhancementSettingConfig
{
    public enum EEnhancementType
    {
        Shield,
        Launcher,
        Wave,
        /// <summary>
        /// Types declared before this value (Shield, Launcher, Wave) are the level-limited ones.
        /// Both max-level getters loop from 0 up to it, so moving an entry across it changes which
        /// types are capped.
        /// </summary>
        LVLimitedCount,
        Weapon,
        UpgradeDamage,
        UpgradeClipSize,
        UpgradeReloadRate,
        UpgradeShield,
        Count
    }

    public List<WeaponEnhancementConfig> WeaponEnhancementConfig;
    public List<EnhancementPriceSetting> EnhancementPriceSetting;
    public int ExtraUpgradeLevel = 10;

    public List<ShieldEnhancementConfig> ShieldEnhancementConfig;
    public List<LauncherEnhancementConfig> LauncherEnhancementConfig;
    public List<WaveEnhancementConfig> WaveEnhancementConfig;
    public List<UpgradeDamageEnhancementConfig> UpgradeDamageEnhancementConfig;
    public List<UpgradeClipSizeEnhancementConfig> UpgradeClipSizeEnhancementConfig;
    public List<UpgradeReloadRateEnhancementConfig> UpgradeReloadRateEnhancementConfig;
    public List<UpgradeShieldEnhancementConfig> UpgradeShieldEnhancementConfig;

    /// <summary>
    /// Collects each level-limited type whose saved level is still below its config count; this
    /// feeds the random pick and the purchasable list.
    /// </summary>
    public List<EEnhancementType> GetNotMaxLevelEnhancementTypeList
    {
        get
        {
            List<EEnhancementType> list = new List<EEnhancementType>();
            for (int i = 0; i < (int)EEnhancementType.LVLimitedCount; i++)
            {
                if (!IsEnhancementMaxLevel((EEnhancementType)i))
                {
                    list.Add((EEnhancementType)i);
                }
            }
            return list;
        }
    }

    public List<EEnhancementType> GetMaxLevelEnhancementTypeList
    {
        get
        {
            List<EEnhancementType> list = new List<EEnhancementType>();
            for (int i = 0; i < (int)EEnhancementType.LVLimitedCount; i++)
            {
                if (IsEnhancementMaxLevel((EEnhancementType)i))
                {
                    list.Add((EEnhancementType)i);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Each access fetches the save data again and converts its int-keyed level dictionary to enum
    /// keys, so loops that read it re-fetch every time. A type missing from the saved dictionary
    /// makes the indexer throw KeyNotFoundException.
    /// </summary>
    public Dictionary<EEnhancementType, int> LevelDict
    {
        get
        {
            return Singleton<PlayerSave>.Instance.GetGameSaveData().EnhancementLevelDict.ConvertTo<EEnhancementType, int>();
        }
    }

    /// <summary>
    /// These three types have no level cap. UpgradeReloadRate is not in this list and sits after
    /// LVLimitedCount, so it appears in neither the infinite nor the purchasable list.
    /// </summary>
    public List<EEnhancementType> GetInfiniteLevelEnhancementTypeList
    {
        get
        {
            List<EEnhancementType> list = new List<EEnhancementType>();
            list.Add(EEnhancementType.UpgradeDamage);
            list.Add(EEnhancementType.UpgradeClipSize);
            list.Add(EEnhancementType.UpgradeShield);
            return list;
        }
    }

    /// <summary>
    /// Only Shield, Launcher and Wave can reach max. A level equal to the config count means every
    /// entry is used: for example, level 3 with three shield configs is max. Every other type
    /// returns false.
    /// </summary>
    public bool IsEnhancementMaxLevel(EEnhancementType enhancementType)
    {
        switch (enhancementType)
        {
            case EEnhancementType.Shield:
                return LevelDict[enhancementType] >= ShieldEnhancementConfig.Count;
            case EEnhancementType.Launcher:
                return LevelDict[enhancementType] >= LauncherEnhancementConfig.Count;
            case EEnhancementType.Wave:
                return LevelDict[enhancementType] >= WaveEnhancementConfig.Count;
            default:
                return false;
        }
    }

    public Enhancement GetRandomEnhancement()
    {
        var list = GetNotMaxLevelEnhancementTypeList;
        if (list.Count == 0)
        {
            return null;
        }
        // Random.Range with int arguments excludes the upper bound, so every index from 0 to
        // Count-1 can be picked.
        var type = list[UnityEngine.Random.Range(0, list.Count)];
        return GetEnhancement(type, LevelDict[type]);
    }

    public List<Enhancement> GetInfiniteEnhancement()
    {
        var list = GetInfiniteLevelEnhancementTypeList;
        return GetEnhancementListByEnhancementTypeList(list);
    }

    public List<Enhancement> GetCanBuyEnhancement()
    {
        var list = GetNotMaxLevelEnhancementTypeList;
        list.AddRange(GetInfiniteLevelEnhancementTypeList);
        return GetEnhancementListByEnhancementTypeList(list);
    }

    public List<Enhancement> GetMaxLevelEnhancement()
    {
        var list = GetMaxLevelEnhancementTypeList;
        return GetEnhancementListByEnhancementTypeList(list, true);
    }

    /// <summary>
    /// With isMaxLeveled set, the helper builds from level-1, which is the last config index
    /// reached. For example, level 3 with three Launcher configs builds from index 2, because index
    /// 3 would be out of range.
    /// </summary>
    List<Enhancement> GetEnhancementListByEnhancementTypeList(List<EEnhancementType> list, bool isMaxLeveled = false)
    {
        if (list.Count == 0)
        {
            return new List<Enhancement>();
        }
        var enhancementList = new List<Enhancement>();
        foreach (var item in list)
        {
            var level = LevelDict[item];
            enhancementList.Add(GetEnhancement(item, isMaxLeveled ? level - 1 : level));
        }
        return enhancementList;
    }

    /// <summary>
    /// A negative level means "use the saved level" and returns null when that type is maxed. An
    /// explicit level skips the max check and is used directly as the config index.
    /// </summary>
    public Enhancement GetEnhancement(EEnhancementType enhancementType, int level = -1)
    {
        if (level < 0)
        {
            if (IsEnhancementMaxLevel(enhancementType))
            {
                return null;
            }
            level = LevelDict[enhancementType];
        }
        switch (enhancementType)
        {
            case EEnhancementType.Shield:
                return new ShieldEnhancement(ShieldEnhancementConfig[level].ShieldPrefab, ShieldEnhancementConfig[level].CD);
            case EEnhancementType.Launcher:
                return new LauncherEnhancement(LauncherEnhancementConfig[level]);
            case EEnhancementType.Wave:
                return new WaveEnhancement(WaveEnhancementConfig[level].WavePrefab, WaveEnhancementConfig[level].CD);
            // Upgrade types ignore the level and build from index 0, so each of these config lists
            // needs at least one element.
            case EEnhancementType.UpgradeDamage:
                return new DamageUpgradeEnhancement(UpgradeDamageEnhancementConfig[0].UpgradeParams);
            case EEnhancementType.UpgradeClipSize:
                return new ClipSizeUpgradeEnhancement(UpgradeClipSizeEnhancementConfig[0].UpgradeParams);
            case EEnhancementType.UpgradeReloadRate:
                return new ReloadRateUpgradeEnhancement(UpgradeReloadRateEnhancementConfig[0].UpgradeParams);
            case EEnhancementType.UpgradeShield:
                return new ShieldUpgradeEnhancement(UpgradeShieldEnhancementConfig[0].UpgradeParams);
            default:
                return null;
        }
    }

    /// <summary>
    /// Only a type already present in the saved dictionary is incremented, by any int amount. The
    /// save is then written back and the stored level read again for the result.
    /// </summary>
    public int AddEnhancementLevel(EEnhancementType enhancementType, int level = 1)
    {
        var data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        if (data.EnhancementLevelDict.ContainsKey((int)enhancementType))
        {
            data.EnhancementLevelDict[(int)enhancementType] += level;
        }
        Singleton<PlayerSave>.Instance.SetGameData(data);
        return data.EnhancementLevelDict[(int)enhancementType];
    }

    /// <summary>
    /// Converts every saved entry into an Enhancement to test its type, then rewrites the save list
    /// without the matches, keeping the remaining entries in their original order.
    /// </summary>
    public void ClearEnhancementByType(EEnhancementType type)
    {
        var data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        var list = new List<Enhancement>();
        foreach (var item in data.EnhancementsList)
        {
            list.Add(Enhancement.ConvertFromSave(item));
        }
        // Iterating backwards means RemoveAt never shifts an unvisited entry into the index just
        // checked.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].GetEnhancementType() == type)
            {
                list.RemoveAt(i);
            }
        }
        data.EnhancementsList.Clear();
        foreach (var elem in list)
        {
            data.EnhancementsList.Add(elem.ConvertToSave());
        }
        Singleton<PlayerSave>.Instance.SetGameData(data);
    }

    /// <summary>
    /// Appends without looking for an existing entry of the same type, so repeated calls store
    /// duplicates.
    /// </summary>
    public void GainEnhancement(Enhancement enhancement)
    {
        var data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        data.EnhancementsList.Add(enhancement.ConvertToSave());
        Singleton<PlayerSave>.Instance.SetGameData(data);
    }

    public int GetCost(EEnhancementType type)
    {
        foreach (var item in EnhancementPriceSetting)
        {
            if (item.EnhancementType == type)
            {
                var level = LevelDict[type];
                // Price grows linearly with level and is then scaled by a per-level factor and
                // rounded up. For example, BasePrice 10, PricePerLevel 5 and factor 0.25 at level
                // 1 give (10+5)*(1+0.25)=18.75, charged as 19. A type with no price setting costs
                // 0.
                return Mathf.CeilToInt((item.BasePrice + item.PricePerLevel * level) * (1 + (item.PriceMultiFactorPerLevel * level)));
            }
        }
        return 0;
    }
}

[System.Serializable]
public class EnhancementPriceSetting
{
    public EnhancementSettingConfig.EEnhancementType EnhancementType;
    public int BasePrice;
    public int PricePerLevel;
    public float PriceMultiFactorPerLevel;
}

[System.Serializable]
public class WaveEnhancementConfig
{
    public string WavePrefab;
    public float CD;
}

[System.Serializable]
public class ShieldEnhancementConfig
{
    public string ShieldPrefab;
    public float CD;
}

[System.Serializable]
public class WeaponEnhancementConfig
{
    public string WeaponName;
    public Player.EWeaponType WeaponType;
    public int Price;
    public Sprite Icon;
}

[System.Serializable]
public class LauncherEnhancementConfig
{
    public int TurretModelIndex;
    public int BulletsCount = 3;
    public float DamageFactor = 1f;
    public float AngleBetween = 10;
}


[System.Serializable]
public class UpgradeDamageEnhancementConfig
{
    public string UpgradeParams;

}

[System.Serializable]
public class UpgradeClipSizeEnhancementConfig
{
    public string UpgradeParams;

}

[System.Serializable]
public class UpgradeReloadRateEnhancementConfig
{
    public string UpgradeParams;

}

[System.Serializable]
public class UpgradeShieldEnhancementConfig
{
    public string UpgradeParams;

}
