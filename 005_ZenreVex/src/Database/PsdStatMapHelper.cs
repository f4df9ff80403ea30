/*
 * Writes a player's per-game-type stat data as a binary block and reads chosen stats back without
 * loading the whole block. WriteMap writes a header of ints, followed by fixed-size records for
 * each game type, sorted by short id. ReadMap scans that header for one game type, then
 * GetStatData binary-searches its records for each requested id. Reading depends on the record
 * size and sort order matching the writer. BitConverter is used both ways, so the bytes follow the
 * machine's byte order.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.DataModel;

#endregion

namespace ZenreVex.Database
{
    public class PsdStatMapHelper
    {
        /// <summary>
        /// Bytes per record: 2 for the short id, 4 each for Cases and Opportunities, 2 each for
        /// five ushort counters, and 4 each for the two floats.
        /// </summary>
        private const int IN_MEM_STAT_DATA_SIZE = 28;

        public static byte[] GetMapBytes(PlayerStatisticsData psd)
        {
            using (var memoryStream = new MemoryStream())
            {
                WriteMap(psd, memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static void WriteMap(PlayerStatisticsData psd, Stream stream)
        {
            // Header layout: map size, total record bytes, then id, record offset and record byte
            // length for each game type; with 2 game types the header is 8 + 24 = 32 bytes.
            var relativeAddr = (int) stream.Position;
            var mapSizeInBytes = 8 + 12 * psd.GameTypeDatas.Count;
            var map = new int[mapSizeInBytes / sizeof(int)];
            map[0] = mapSizeInBytes;
            // Header space is skipped first and filled in at the end, once offsets and lengths are
            // known; afterwards the stream sits just past the header, not after the records.
            stream.Seek(mapSizeInBytes, SeekOrigin.Current);
            var recordIndex = 0;
            var lengthSize = 0;
            foreach (var gameTypeStatData in psd.GameTypeDatas)
            {
                int gameTypeId = gameTypeStatData.Key;
                GameTypeStatData statData = gameTypeStatData.Value;
                map[2 + recordIndex * 3] = gameTypeId;
                // Stores the stream's own position, which GetStatData later seeks to from the
                // start of the stream it reads.
                map[2 + recordIndex * 3 + 1] = (int) stream.Position;

                var gameLenth = 0;
                var records = statData.FiltersData
                    .Select(x => new Tuple<ushort, StatData>(x.Key, x.Value))
                    .ToList();
                // Ascending short id order is what lets GetStatData binary-search the records.
                records.SortBy(x => x.Item1);
                foreach (var r in records)
                {
                    stream.Write(BitConverter.GetBytes(r.Item1), 0, 2);
                    stream.Write(BitConverter.GetBytes(r.Item2.Cases), 0, 4);
                    stream.Write(BitConverter.GetBytes(r.Item2.Opportunities), 0, 4);
                    stream.Write(BitConverter.GetBytes(r.Item2.VsHeroCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(r.Item2.VsHeroOpps), 0, 2);
                    stream.Write(BitConverter.GetBytes(r.Item2.WonHandCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(r.Item2.WentToSdCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(r.Item2.WonHandAtSdCases), 0, 2);
                    stream.Write(BitConverter.GetBytes(r.Item2.ActionProfit), 0, 4);
                    stream.Write(BitConverter.GetBytes(r.Item2.AmountWon), 0, 4);

                    lengthSize += IN_MEM_STAT_DATA_SIZE;
                    gameLenth += IN_MEM_STAT_DATA_SIZE;
                }

                map[2 + recordIndex * 3 + 2] = gameLenth;
                ++recordIndex;
            }

            map[1] = lengthSize;
            stream.Seek(relativeAddr, SeekOrigin.Begin);
            var byteMap = map.SelectMany(BitConverter.GetBytes).ToArray();
            stream.Write(byteMap, 0, byteMap.Length);
        }

        public static Dictionary<ushort, StatData> ReadMap(Stream stream, int gameTypeId,
            List<ushort> filtersShortIds)
        {
            var mapLength = stream.ReadInt();
            // Expects the stream at the start of a header; a size of 8 or less means no game
            // types, so null is returned.
            if (mapLength <= 8)
                return null;
            var entrySectionI = -1;
            var entrySectionLen = 0;
            // Skips the total record length, which reading does not use.
            stream.Seek(4, SeekOrigin.Current);
            // Each header entry is 12 bytes; a non-matching id skips its offset and length.
            for (var i = 0; i < mapLength - 8; i += 12)
            {
                var id = stream.ReadInt();
                if (gameTypeId == id)
                {
                    entrySectionI = stream.ReadInt();
                    entrySectionLen = stream.ReadInt();
                    break;
                }

                stream.Seek(8, SeekOrigin.Current);
            }

            if (entrySectionI == -1)
                return null;

            var result = new Dictionary<ushort, StatData>();
            // Distinct keeps Add from meeting a duplicate key; ids not found are left out, while
            // an unknown game type returns null rather than an empty dictionary.
            foreach (var id in filtersShortIds.Distinct())
            {
                var data = GetStatData(id, stream, entrySectionI, entrySectionLen);
                if (data != null)
                    result.Add(id, data);
            }

            return result;
        }

        private static StatData GetStatData(ushort shortId, Stream stream, int entrySectionI, int entrySectionLen)
        {
            stream.Seek(entrySectionI, SeekOrigin.Begin);
            var floor = 0;
            // Binary search over record indexes: an 84-byte section holds 3 records, indexes 0 to
            // 2, first probing index 1; an empty section gives roof -1 and returns null.
            var roof = entrySectionLen / IN_MEM_STAT_DATA_SIZE - 1;
            var middle = 0;
            while (floor <= roof)
            {
                middle = (floor + roof) / 2;
                var shId = GetStatDataShortId(middle, stream, entrySectionI);
                if (shId == shortId)
                    return GetStatDataByShortId(middle, stream, entrySectionI);
                if (shortId < shId)
                    roof = middle - 1;
                else
                    floor = middle + 1;
            }

            return null;
        }

        private static ushort GetStatDataShortId(int i, Stream stream, int entrySectionI)
        {
            stream.Seek(entrySectionI + i * IN_MEM_STAT_DATA_SIZE, SeekOrigin.Begin);
            return stream.ReadUshort();
        }

        private static StatData GetStatDataByShortId(int i, Stream stream, int entrySectionI)
        {
            // Skips the 2-byte id and reads the other 26 bytes, decoded at offsets that follow the
            // write order.
            stream.Seek((entrySectionI + i * IN_MEM_STAT_DATA_SIZE) + sizeof(ushort), SeekOrigin.Begin);
            var bytes = new byte[IN_MEM_STAT_DATA_SIZE - sizeof(ushort)];
            stream.Read(bytes, 0, bytes.Length);

            return new StatData
            {
                Cases = BitConverter.ToInt32(bytes, 0),
                Opportunities = BitConverter.ToInt32(bytes, 4),
                VsHeroCases = BitConverter.ToUInt16(bytes, 8),
                VsHeroOpps = BitConverter.ToUInt16(bytes, 10),
                WonHandCases = BitConverter.ToUInt16(bytes, 12),
                WentToSdCases = BitConverter.ToUInt16(bytes, 14),
                WonHandAtSdCases = BitConverter.ToUInt16(bytes, 16),
                ActionProfit = BitConverter.ToSingle(bytes, 18),
                AmountWon = BitConverter.ToSingle(bytes, 22)
            };
        }
    }
}
