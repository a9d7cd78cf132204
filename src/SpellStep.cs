using UnityEngine;

/// <summary>
/// One step of a spell: how it reaches, what it targets and the area it covers.
/// </summary>
[System.Serializable]
public class SpellStep
{
    public EAttackType AttackType;
    public EAOEType AOEType;
    public Vector2 Size;
    public Vector2 Range;
    public ETarget TargetType;

    public SpellStep Clone()
    {
        return (SpellStep)MemberwiseClone();
    }
}
