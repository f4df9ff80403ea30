/*
 * Decides whether an import has hit its memory limit, using the free memory and the memory already
 * used, both in megabytes.
 */
namespace ZenreVex.Database.Services
{
    using global::Common;

    using JetBrains.Annotations;

    public class ImportMemoryLimitPolicy : IMemoryLimitReachedPolicy
    {
        private readonly float _usedMemoryLimit;

        /// <summary>
        /// usedMemoryLimit is the used memory, in megabytes, above which the limit is always
        /// reached.
        /// </summary>
        public ImportMemoryLimitPolicy(float usedMemoryLimit)
        {
            this._usedMemoryLimit = usedMemoryLimit;
        }

        public bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb)
        {
            if (usedMemoryMb > this._usedMemoryLimit)
            {
                return true;
            }

            // Each tier pairs low free memory with high use. Below the configured limit, 800 MB
            // free with 3200 MB used passes this tier but returns true at the next one. With 2500
            // MB free and 5500 MB used, every tier passes.
            if (availableMemoryMb < (float)500 && usedMemoryMb > (float)1500)
            {
                return true;
            }

            if (availableMemoryMb < (float)1000 && usedMemoryMb > (float)3000)
            {
                return true;
            }

            if (availableMemoryMb < (float)2000 && usedMemoryMb > (float)5000)
            {
                return true;
            }

            if (availableMemoryMb < (float)3000 && usedMemoryMb > (float)6000)
            {
                return true;
            }

            if (availableMemoryMb < (float)4000 && usedMemoryMb > (float)7000)
            {
                return true;
            }

            // Free memory under 200 MB counts as over the limit, whatever the used amount.
            if (availableMemoryMb < 200)
            {
                return true;
            }

            return false;
        }
    }
}
