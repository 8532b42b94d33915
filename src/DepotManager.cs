/*
 * Holds the player's money as a singleton. Every assignment through Money is written into the
 * saved game data and broadcast through the money-update event, and Init loads the saved value and
 * subscribes to player death.
 */
using UnityEngine;

public class DepotManager : Singleton<DepotManager>
{
    int m_money;
    public int Money
    {
        get
        {
            return m_money;
        }

        private set
        {
            m_money = value;
            
            GameSaveData saveData = Singleton<PlayerSave>.Instance.GetGameSaveData();
            saveData.Money = m_money;
            Singleton<PlayerSave>.Instance.SetGameData(saveData);

            Singleton<GameEvent>.Instance.GameEvent_Depot_MoneyUpdate.Invoke(m_money);
        }
    }


    public void Init()
    {
        // Going through the setter writes the loaded value back and fires one update event for
        // listeners.
        Money = Singleton<PlayerSave>.Instance.GetGameSaveData().Money;
        Singleton<GameEvent>.Instance.GameEvent_PlayerDidDie.AddListener(OnPlayerDidDie);
    }


    void OnPlayerDidDie(Player player)
    {
        if(!player.IsSlient)
        {
           
        }
        
    }

    public void SetMoney(int money)
    {
        Money = money;
    }

    public void AddMoney(int deltaMoney)
    {
        SetMoney(Money + deltaMoney);

        GameSaveData saveData = Singleton<PlayerSave>.Instance.GetGameSaveData();
        // Only additions count toward AllMoney; ReduceMoney and SetMoney leave it untouched.
        saveData.AllMoney += deltaMoney;
        Singleton<PlayerSave>.Instance.SetGameData(saveData);
    }

    public void ReduceMoney(int deltaMoney)
    {
        SetMoney(Money - deltaMoney);
    }

}
