/*
 * Checks the text localizer: a UITextLocalizer replaces key tokens in its Text with the current
 * language's strings, changing LocaManager's language re-translates live labels and saves the
 * choice, unknown keys stay as written, and every name and description in the loaded game data
 * resolves.
 */
using System.Collections.Generic;
using System.Reflection;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Loc = Localization.Localization;

public class LocalizationTests
{
    public LocalizationTests()
    {
        TestWorld.Reset();
    }

    /// <summary>
    /// The text is set before the localizer is added, and the returned label already shows the
    /// translation, with no further call.
    /// </summary>
    private static Text LocalizedText(string text)
    {
        GameObject go = new GameObject("Label");
        go.AddComponent<Text>().text = text;
        go.AddComponent<UITextLocalizer>();
        return go.GetComponent<Text>();
    }

    [Fact]
    public void ChangingTheLanguageRetranslatesEveryTextAndIsSaved()
    {
        Text error = LocalizedText("$GUI_NO_TEAM_NAME$");
        // £ gives upper case; the description holds a key of its own.
        Text effect = LocalizedText("£EFFECT_ENRAGE£ - $EFFECT_ENRAGE_DESC$");
        Assert.Equal("Give your team a name.", error.text);
        Assert.Equal("ENRAGE - ENRAGE: +1 resistance while wounded.", effect.text);

        LocaManager.Instance.Language = ELanguage.FR;

        Assert.Equal("Donnez un nom à votre équipe.", error.text);
        Assert.Equal("RAGE - RAGE : +1 de résistance tant qu'il est blessé.", effect.text);
        // The language is saved as the enum's int under DOZ_Language.
        Assert.Equal((int)ELanguage.FR, PlayerPrefs.GetInt("DOZ_Language"));
        // A new session starts in the saved language.
        typeof(Singleton<LocaManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Equal(ELanguage.FR, LocaManager.Instance.Language);
    }

    [Fact]
    public void UnknownKeysStayAndMissingLanguagesShowTheFirstTextMarked()
    {
        Text text = LocalizedText("$NO_SUCH_KEY$ $GUI_NO_TEAM_NAME$");
        Assert.Equal("$NO_SUCH_KEY$ Give your team a name.", text.text);

        // The constructor registers the entry in the static Map with one language's text only; in
        // FR that first text is shown wrapped in ?? marks, and finally removes the entry.
        new Loc("TEST_EN_ONLY", new[] { "Hello" });
        try
        {
            LocaManager.Instance.Language = ELanguage.FR;
            Assert.Equal("??Hello??", Loc.Map["TEST_EN_ONLY"].Value);
        }
        finally
        {
            Loc.Map.Remove("TEST_EN_ONLY");
        }
    }
    [Fact]
    public void EveryNameAndDescriptionOfTheDataIsTranslated()
    {
        GameObject items = new GameObject("Items");
        items.SetActive(false);
        items.AddComponent<Gameplay.ItemDatabase>().typeSprites = new Sprite[3];
        items.SetActive(true);
        CharacterDatabase characters = new GameObject("Characters").AddComponent<CharacterDatabase>();
        List<string> texts = new List<string>();
        foreach (Gameplay.Item item in Gameplay.ItemDatabase.Instance.Items)
            texts.AddRange(new[] { item.Name, item.Description, item.EffectDescription });
        foreach (Spell spell in SpellDatabase.Instance.Spells)
            texts.AddRange(new[] { spell.Name, spell.Description });
        foreach (CharacterInfo character in characters.characters.Values)
            texts.AddRange(new[] { character.name, character.description });

        Text label = LocalizedText("");
        // One label is reused and translated on demand; as unknown keys stay as written, any $ or
        // £ left means a missing key.
        foreach (string text in texts)
        {
            label.text = text;
            label.GetComponent<UITextLocalizer>().ToLocalize();
            Assert.DoesNotMatch("[$£]", label.text);
        }
        Assert.Empty(EngineHost.Exceptions);
    }
}
