/*
 * Counts tournament finishing places into buckets and turns each bucket into a share of all
 * finishes recorded. Places 0 to 10 each get their own bucket, and every place from 11 up shares
 * bucket 11.
 */
using System;
using Common;

namespace ZenreVex.DataModel
{
    public class TournamentsPlacesData
    {
        /// <summary>
        /// Never allocated here, so the caller must assign an array of at least 12 elements before
        /// calling AddPlace or GetPlaceCount.
        /// </summary>
        public int[] PlaceCounts;
        public int TotalPlaces;

        public TournamentsPlacesData AddPlace(int place)
        {
            if (place < 0)
            {
                throw new ArgumentException($"place can't be {place}");
            }

            // For example, place 15 goes into bucket 11. Place 0 is counted in bucket 0 and in
            // TotalPlaces, but no percentage property reads bucket 0.
            PlaceCounts[place < 11 ? place : 11]++;
            TotalPlaces++;
            return this;
        }

        public int GetPlaceCount(int place)
        {
            return PlaceCounts[place < 11 ? place : 11];
        }

        /// <summary>
        /// Percentage of finishes, passed to Rounded with 1, and 0 when nothing has been recorded.
        /// For example, 1 first place out of 3 finishes gives 33.33… before rounding.
        /// </summary>
        public double Places1st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(1)/TotalPlaces * 100, 1) : 0;

        public double Places2st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(2) / TotalPlaces * 100, 1) : 0;

        public double Places3st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(3) / TotalPlaces * 100, 1) : 0;

        public double Places4st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(4) / TotalPlaces * 100, 1) : 0;

        public double Places5st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(5) / TotalPlaces * 100, 1) : 0;

        public double Places6st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(6) / TotalPlaces * 100, 1) : 0;

        public double Places7st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(7) / TotalPlaces * 100, 1) : 0;

        public double Places8st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(8) / TotalPlaces * 100, 1) : 0;

        public double Places9st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(9) / TotalPlaces * 100, 1) : 0;

        public double Places10st => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(10) / TotalPlaces * 100, 1) : 0;

        public double Places11Higher => TotalPlaces != 0 ? DoubleExtensions.Rounded((double)GetPlaceCount(11) / TotalPlaces * 100, 1) : 0;
    }
}
