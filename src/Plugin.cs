/*
 * Once the first frame ends, the plugin attaches a Harmony postfix to
 * CharacterManager.RefreshCollection and then calls that method, so the patch runs at once. The
 * postfix loads every survivor and monster clothing asset from one resource folder. It keeps the
 * seasonal items whose character exists and is enabled but which CheckSeasonalItem rejects. Each
 * kept item is added to the per-kind dictionary, the shared character dictionary and the flat
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using Milkstone.Utils;
using UnityEngine;

namespace SeasonalSkinUnlocker
{
    [BepInPlugin("com.dalrobex.seasonalskinunlocker", "Seasonal Skin Unlocker", "2.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        private Harmony Patcher;

        private void Awake()
        {
            // Awake cannot yield, so the delayed setup runs as a coroutine.
            StartCoroutine(Start());
        }

        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            // The plugin's GUID doubles as the Harmony instance id.
            Patcher = new Harmony(Info.Metadata.GUID);

            // Patch RefreshCollection POSTFIX to add seasonal skins
            Patcher.Patch(typeof(CharacterManager).GetMethod("RefreshCollection"),
                postfix: new HarmonyMethod(typeof(Patches.CharacterManagerPatch).GetMethod(nameof(Patches.CharacterManagerPatch.RefreshCollection))));

            // Force refresh
            CharacterManager.RefreshCollection();
        }
    }

    public static class Patches
    {
        public static class CharacterManagerPatch
        {
            /// <summary>
            /// Harmony fills parameters named with three leading underscores from
            /// CharacterManager's private fields of the same name, so renaming one breaks the
            /// injection.
            /// </summary>
            public static void RefreshCollection(
                ref Dictionary<CharacterDefinition, List<ClothingDefinition>> ___characterClothing,
                ref Dictionary<MonsterDefinition, List<MonsterClothingDefinition>> ___monsterClothing,
                ref List<MonsterClothingDefinition> ___monsterClothingList,
                ref Dictionary<SurvivorDefinition, List<SurvivorClothingDefinition>> ___survivorClothing,
                ref List<SurvivorClothingDefinition> ___survivorClothingList)
            {
                // Both loads scan the same folder, and each returns only assets of its requested
                // type.
                MonsterClothingDefinition[] monsterClothingDefinitions = Resources.LoadAll<MonsterClothingDefinition>("Characters/Clothings/");
                SurvivorClothingDefinition[] survivorClothingDefinitions = Resources.LoadAll<SurvivorClothingDefinition>("Characters/Clothings/");

                // Add missing seasonal survivor clothing
                foreach (var item in survivorClothingDefinitions)
                {
                    SurvivorDefinition survivor = CharacterManager.GetSurvivor(item.CharacterId);
                    // CheckSeasonalItem is private, so it is reached by reflection; only items it
                    // rejects pass, while in-season items were already collected by the game.
                    if (survivor != null && item.IsSeasonal && !(bool)typeof(CharacterManager).GetMethod("CheckSeasonalItem", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { item }) && survivor.IsEnabled)
                    {
                        // An item already in any of the three collections is skipped, which keeps
                        // them in step and avoids duplicate entries.
                        if (!___survivorClothing.ContainsKey(survivor) || !___survivorClothing[survivor].Contains(item))
                        {
                            if (!___characterClothing.ContainsKey(survivor) || !___characterClothing[survivor].Contains(item))
                            {
                                if (!___survivorClothingList.Contains(item))
                                {
                                    // The item goes into all three collections together or into
                                    // none.
                                    GameMath.AddToList(___survivorClothing, survivor, item);
                                    GameMath.AddToList(___characterClothing, survivor, item);
                                    ___survivorClothingList.Add(item);
                                }
                            }
                        }
                    }
                }

                // Add missing seasonal monster clothing
                foreach (var item in monsterClothingDefinitions)
                {
                    MonsterDefinition monster = CharacterManager.GetMonster(item.CharacterId);
                    // Monster clothing follows the same rules as survivor clothing, with its own
                    // dictionary and list.
                    if (monster != null && item.IsSeasonal && !(bool)typeof(CharacterManager).GetMethod("CheckSeasonalItem", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { item }) && monster.IsEnabled)
                    {
                        if (!___monsterClothing.ContainsKey(monster) || !___monsterClothing[monster].Contains(item))
                        {
                            if (!___characterClothing.ContainsKey(monster) || !___characterClothing[monster].Contains(item))
                            {
                                if (!___monsterClothingList.Contains(item))
                                {
                                    GameMath.AddToList(___monsterClothing, monster, item);
                                    GameMath.AddToList(___characterClothing, monster, item);
                                    ___monsterClothingList.Add(item);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
