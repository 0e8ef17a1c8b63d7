/*
 * Tests the plug-in by creating its component and then reading CharacterManager's private static
 * fields through reflection. For each item, the tests count how often it appears in its kind's
 * dictionary, in characterClothing and in its kind's list. All tests share one set of registered
 * assets and one season, so any test may run after others have already loaded the plug-in.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using SeasonalSkinUnlocker;
using UnityEngine;
using Xunit;

// One class, as Harmony's patches hold for the whole process.
public class PluginTests
{
    /// <summary>
    /// Each entry matches the position of a collection returned by Counts.
    /// </summary>
    private static readonly int[] Once = { 1, 1, 1 }, None = { 0, 0, 0 };
    /// <summary>
    /// Static field initializers run before the static constructor, so these items are registered
    /// before the characters exist. That order is harmless, because characters are only looked up
    /// when a refresh runs.
    /// </summary>
    private static readonly ClothingDefinition AnnaCoat = Add<SurvivorClothingDefinition>("Anna", null),
        AnnaSnowSuit = Add<SurvivorClothingDefinition>("Anna", "Winter"),
        AnnaPumpkin = Add<SurvivorClothingDefinition>("Anna", "Halloween"),
        CarlPumpkin = Add<SurvivorClothingDefinition>("Carl", "Halloween"),
        NobodyPumpkin = Add<SurvivorClothingDefinition>("Nobody", "Halloween"),
        GhoulSkull = Add<MonsterClothingDefinition>("Ghoul", "Halloween");

    static PluginTests()
    {
        CharacterManager.CurrentSeason = "Winter";
        // No character named "Nobody" is ever registered, so the lookup for NobodyPumpkin finds
        // nothing.
        Resources.Add("Characters/", new SurvivorDefinition { Id = "Anna" });
        Resources.Add("Characters/", new SurvivorDefinition { Id = "Carl", IsEnabled = false });
        Resources.Add("Characters/", new MonsterDefinition { Id = "Ghoul" });
    }

    private static ClothingDefinition Add<T>(string id, string season) where T : ClothingDefinition, new()
    {
        T item = new() { CharacterId = id, Season = season };
        Resources.Add("Characters/Clothings/", item);
        return item;
    }

    private static void Load() => new GameObject("Plugin").AddComponent<Plugin>();

    // Counts in the kind's dictionary, characterClothing and the kind's list.
    private static int[] Counts(ClothingDefinition item)
    {
        string kind = item is MonsterClothingDefinition ? "monster" : "survivor";
        // The field names are built from the kind. A survivor item, for example, gives
        // survivorClothing, characterClothing and survivorClothingList. Dictionary values are
        // flattened before counting, and == on object compares references.
        return new[] { kind + "Clothing", "characterClothing", kind + "ClothingList" }
            .Select(f => typeof(CharacterManager).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
            .Select(c => (c is IDictionary d ? d.Values.Cast<IEnumerable>().SelectMany(l => l.Cast<object>()) : ((IEnumerable)c).Cast<object>()).Count(o => o == item))
            .ToArray();
    }

    [Fact]
    public void LoadPatchesAndRefreshesAtOnce()
    {
        // A fresh item lets this test check that a single Load, with no later RefreshCollection,
        // already places the item in all three collections.
        ClothingDefinition item = Add<SurvivorClothingDefinition>("Anna", "Halloween");
        Load();
        Assert.Equal(Once, Counts(item));
    }

    [Fact]
    public void UnlocksOutOfSeasonSurvivorClothing()
    {
        Load();
        Assert.Equal(Once, Counts(AnnaPumpkin));
    }

    [Fact]
    public void UnlocksOutOfSeasonMonsterClothing()
    {
        Load();
        Assert.Equal(Once, Counts(GhoulSkull));
    }

    [Fact]
    public void LaterRefreshesKeepUnlocksOnceEvenWhenLoadedTwice()
    {
        // The item should still appear once after a repeated load and a game refresh, so neither
        // step may add duplicates.
        Load();
        Load();
        CharacterManager.RefreshCollection();
        Assert.Equal(Once, Counts(AnnaPumpkin));
        Assert.Equal(Once, Counts(GhoulSkull));
    }

    [Fact]
    public void DisabledUnknownInSeasonAndNonSeasonalGetNothingFromPlugin()
    {
        Load();
        // Carl is disabled and Nobody has no definition, so these items should be absent even from
        // the game's own collections.
        Assert.Equal(None, Counts(CarlPumpkin));
        Assert.Equal(None, Counts(NobodyPumpkin));
        // The snow suit matches the current season and the coat has a null season, so each should
        // appear exactly once.
        Assert.Equal(Once, Counts(AnnaSnowSuit));
        Assert.Equal(Once, Counts(AnnaCoat));
    }
}
