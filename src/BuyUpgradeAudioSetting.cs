/*
 * Groups the audio sets played for purchases, weapon use, game start, upgrade tabs, weapon UI,
 * clear, money and button moments into one serializable bundle.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BuyUpgradeAudioSetting
{
    public List<AudioSet> BuyUpgradeSound;
    public AudioSet UseWeaponSound;
    public AudioSet StartGameSound;
    public AudioSet UpgradeTabSound;
    public AudioSet WeaponUIIn;
    public AudioSet WeaponUIOut;
    public AudioSet ClearAppear;
    public AudioSet MoneyAdding;
    public AudioSet MoneySparkle;
    public AudioSet BtnAppear;
}
