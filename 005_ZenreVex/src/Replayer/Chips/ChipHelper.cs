using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Turns amounts into chips of a profile's denominations and stacks the chips into heaps.
    /// </summary>
    public static class ChipHelper
    {
        /// <summary>
        /// The fewest chips making up the amount: the largest denominations first. A rest smaller
        /// than the smallest denomination is dropped; e.g. 7.3 with 5, 1 and 0.25 chips gives
        /// 5, 1, 1, 0.25 (0.05 is dropped). Zero or negative amounts give no chips.
        /// </summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> denominations)
        {
            var result = new List<ReplayerChip>();

            if (denominations == null || amount <= 0)
                return result;

            var rest = amount;

            foreach (var chip in denominations.Where(x => x.Value > 0).OrderByDescending(x => x.Value))
            {
                // A small tolerance, so that 0.3 made of 0.1 chips is not left 0.0999... short.
                var count = (int)Math.Floor(rest / chip.Value + 1e-6);

                for (var i = 0; i < count; i++)
                    result.Add(chip);

                rest -= count * chip.Value;
            }

            return result;
        }

        /// <summary>
        /// Stacks the chips into heaps of one denomination each, the largest denomination first;
        /// a heap holds at most maxChipsInHeap chips (more of one denomination start another
        /// heap), and at most maxHeaps heaps are kept. A limit of zero or less means no limit.
        /// </summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            var heaps = new List<List<ReplayerChip>>();

            if (chips == null)
                return heaps;

            foreach (var group in chips.GroupBy(x => x.Value).OrderByDescending(x => x.Key))
            {
                var heap = new List<ReplayerChip>();

                foreach (var chip in group)
                {
                    if (maxChipsInHeap > 0 && heap.Count == maxChipsInHeap)
                    {
                        heaps.Add(heap);
                        heap = new List<ReplayerChip>();
                    }

                    heap.Add(chip);
                }

                if (heap.Count > 0)
                    heaps.Add(heap);
            }

            if (maxHeaps > 0 && heaps.Count > maxHeaps)
                heaps.RemoveRange(maxHeaps, heaps.Count - maxHeaps);

            return heaps;
        }
    }
}
