// Stand-in for the BepInEx mod loader: the plug-in attribute and the base class that reads it.
using System;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }

        public BepInPlugin(string GUID, string Name, string Version) => this.GUID = GUID;
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata;
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        public PluginInfo Info => new() { Metadata = GetType().GetCustomAttribute<BepInPlugin>() };
    }
}
