// Does the loader's part, printing each character's clothing before and after the plug-in loads.
using System;
using System.IO;
using System.Linq;
using SeasonalSkinUnlocker;
using UnityEngine;

// Reads the file named by the first argument, one space-separated record per line, and registers
// characters and clothing as resources. It then prints every character's collected clothing three
// times: after a refresh, after the plug-in's component is created, and after one more refresh.
foreach (string line in File.ReadAllLines(args[0]))
{
    string[] f = line.Split(' ');
    switch (f[0])
    {
        case "season": CharacterManager.CurrentSeason = f[1]; break;
        case "survivor": AddCharacter(new SurvivorDefinition(), f); break;
        case "monster": AddCharacter(new MonsterDefinition(), f); break;
        case "survivorclothing": AddClothing(new SurvivorClothingDefinition(), f); break;
        case "monsterclothing": AddClothing(new MonsterClothingDefinition(), f); break;
    }
}

CharacterManager.RefreshCollection();
Print("Game refresh");
new GameObject("Plugin").AddComponent<Plugin>();
Print("Plug-in loaded");
CharacterManager.RefreshCollection();
Print("Next game refresh");

static void AddCharacter(CharacterDefinition character, string[] f)
{
    character.Id = f[1];
    // A character is enabled unless a third field is exactly "off", so "survivor Carl off" is
    // disabled and "survivor Anna" is enabled.
    character.IsEnabled = f.Length < 3 || f[2] != "off";
    Resources.Add("Characters/" + f[1], character);
}

static void AddClothing(ClothingDefinition item, string[] f)
{
    item.name = f[1];
    item.CharacterId = f[2];
    // With no fourth field the season is null, so the item counts as non-seasonal.
    item.Season = f.Length > 3 ? f[3] : null;
    Resources.Add("Characters/Clothings/" + f[1], item);
}

static void Print(string heading)
{
    Console.WriteLine("== " + heading);
    foreach (CharacterDefinition c in Resources.LoadAll<CharacterDefinition>("Characters/"))
        Console.WriteLine(c.Id + ": " + string.Join(" ", CharacterManager.GetClothing(c).Select(i => i.name)));
}
