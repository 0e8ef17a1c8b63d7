// Stand-in for the game's classes that the plug-in uses; the game collects no out-of-season item.
using System.Collections.Generic;
using System.Linq;
using Milkstone.Utils;
using UnityEngine;

public class CharacterDefinition : ScriptableObject
{
    public string Id;
    public bool IsEnabled = true;
}

public class SurvivorDefinition : CharacterDefinition { }

public class MonsterDefinition : CharacterDefinition { }

public class ClothingDefinition : ScriptableObject
{
    public string CharacterId;
    public string Season;
    public bool IsSeasonal => Season != null;
}

public class SurvivorClothingDefinition : ClothingDefinition { }

public class MonsterClothingDefinition : ClothingDefinition { }

public static class CharacterManager
{
    public static string CurrentSeason;

    private static Dictionary<CharacterDefinition, List<ClothingDefinition>> characterClothing = new();
    private static Dictionary<MonsterDefinition, List<MonsterClothingDefinition>> monsterClothing = new();
    private static List<MonsterClothingDefinition> monsterClothingList = new();
    private static Dictionary<SurvivorDefinition, List<SurvivorClothingDefinition>> survivorClothing = new();
    private static List<SurvivorClothingDefinition> survivorClothingList = new();

    public static SurvivorDefinition GetSurvivor(string id) =>
        Resources.LoadAll<SurvivorDefinition>("Characters/").FirstOrDefault(c => c.Id == id);

    public static MonsterDefinition GetMonster(string id) =>
        Resources.LoadAll<MonsterDefinition>("Characters/").FirstOrDefault(c => c.Id == id);

    private static bool CheckSeasonalItem(ClothingDefinition item) => !item.IsSeasonal || item.Season == CurrentSeason;

    public static void RefreshCollection()
    {
        characterClothing.Clear();
        monsterClothing.Clear();
        monsterClothingList.Clear();
        survivorClothing.Clear();
        survivorClothingList.Clear();
        foreach (ClothingDefinition item in Resources.LoadAll<ClothingDefinition>("Characters/Clothings/"))
        {
            if (!CheckSeasonalItem(item))
                continue;
            if (item is SurvivorClothingDefinition survivorItem && GetSurvivor(item.CharacterId) is { IsEnabled: true } survivor)
            {
                GameMath.AddToList(survivorClothing, survivor, survivorItem);
                GameMath.AddToList(characterClothing, survivor, item);
                survivorClothingList.Add(survivorItem);
            }
            else if (item is MonsterClothingDefinition monsterItem && GetMonster(item.CharacterId) is { IsEnabled: true } monster)
            {
                GameMath.AddToList(monsterClothing, monster, monsterItem);
                GameMath.AddToList(characterClothing, monster, item);
                monsterClothingList.Add(monsterItem);
            }
        }
    }

    public static List<ClothingDefinition> GetClothing(CharacterDefinition character) =>
        characterClothing.GetValueOrDefault(character, new());
}

namespace Milkstone.Utils
{
    public static class GameMath
    {
        // Appends the value to the key's list, creating the list on first use.
        public static void AddToList<TKey, TValue>(Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            if (!dictionary.TryGetValue(key, out List<TValue> list))
                dictionary[key] = list = new();
            list.Add(value);
        }
    }
}
