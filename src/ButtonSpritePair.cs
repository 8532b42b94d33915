/*
 * Serializable pair mapping a string key to a sprite.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class ButtonSpritePair
{
    public string Key;
    public Sprite Value;
}
