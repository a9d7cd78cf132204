/// <summary>
/// The languages of the game's texts, in the order of their columns in Localization.json.
/// </summary>
public enum ELanguage
{
    EN,
    FR
}
