/*
 * Plain data structs: a named integer statistic, and serializable tutorial page content.
 */
using System;
using UnityEngine;

public struct Statistic
{
    public string Name;
    public int Value;
}

[Serializable]
public struct TutorialPageInfos
{
    public string Title;
    public string Content;

    public Sprite Illustration;
}
