// Stand-in for BepInEx, the plug-in loader, which cannot be had here: the attribute that marks a
// plug-in and the class it derives from. The host (examples/, tests/) does the loading.
using System;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string guid, string name, string version) { GUID = guid; Name = name; Version = version; }
    }

    public class BaseUnityPlugin : MonoBehaviour { }
}
