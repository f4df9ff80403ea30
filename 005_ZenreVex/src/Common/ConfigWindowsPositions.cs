/*
 * Keeps saved window placements as strings keyed by window title, in a protobuf-serializable
 * singleton that is created and loaded on first access of I; GetPlacement and SetPlacement only
 * read and write that dictionary.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    [Serializable]
    [ProtoContract]
    public class ConfigWindowsPositions : SingleFileObject<ConfigWindowsPositions>
    {
        private static ConfigWindowsPositions instance;

        public static ConfigWindowsPositions I => instance ?? (instance = new ConfigWindowsPositions().Load());

        [ProtoMember(1)]
        public SerializableDictionary<string, string> Placements;

        public string GetPlacement(string wndTitle)
        {
            return Placements.GetValue(wndTitle);
        }

        public void SetPlacement(string wndTitle, string placement)
        {
            Placements.AddOrSet(wndTitle, placement);
        }
    }
}
