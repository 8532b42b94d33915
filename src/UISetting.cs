/*
 * Inspector-assigned references to the stage UI and main menu UI.
 */
using UnityEngine;

[System.Serializable]
public class UISetting
{
    public StageUI StageUI;
    public MainMenuUI MainMenuUI;
}
