/// <summary>
/// Shared enumerations for teams, units, targeting, attack kinds, UI buttons and cursors, game
/// modes, sorting, list kinds, ability slots, actions and spell kinds, plus a constant holding the
/// version name.
/// </summary>
public enum ETeam
{
    Blue,
    Red,
    Neutral
}

public enum EUnit
{
    /// <summary>
    /// Knight is 0 and each member after it up to Lancer takes the next integer, 1 through 8.
    /// BridgeOpener and Obstacle are fixed at 20 and 999, so adding members earlier in the list
    /// does not change their values.
    /// </summary>
    Knight = 0,
    Archer,
    Champion,
    Fairy,
    Healer,
    Mage,
    Sentry,
    Aquamancer,
    Lancer,
    BridgeOpener = 20,
    Obstacle=999
}

public enum ETarget
{
    Ally,
    Team,
    Enemy,
    EnemyTeam,
    Any,
    AllCharacters,
    EmptyTile,
    EnemyOrEmptyTile,
    Self
}

public enum EAttackType
{
    Melee,
    Projectile
}

public enum ButtonType
{
    OTHER,
    SHOP,
    DUNGEON,
    CAMP
}

public enum ENewsSlot
{
    Unknown,
    Big,
    Large,
    Small
}

public enum EPlayerConfigType
{
    Local,
    Online,
    Bot
}

public enum ECursor
{
    NORMAL,
    CLICK,
    ITEM,
    ITEMCLICK,
    SWORD
}

public static class Version
{
    public const string Name = "0.4.1";
}

public enum ETemplateType
{
    Diamond
};


public enum EGameMode
{
    None,
    LocalStandard,
    OnlineStandard,
    LocalLibre,
    OnlineLibre
}

public enum ELoadAnim
{
    None,
    Slide,
    Doors
}

public enum ESort
{
    Name,
    Newest
}

public enum EListType
{
    Unit,
    Item
}

public enum ESource
{
    Item,
    Ally,
    Enemy
}

public enum AbilitySlot
{
    Unit1,
    Unit2,
    Unit3,
    Chest,
    None
}

public enum EActType
{
    OpenChest,
    Capacity1,
    Capacity2
}

public enum ESpellType
{
    TargetedSpell,
    PassiveEffect,
    EffectAddition
}
