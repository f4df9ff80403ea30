namespace Common
{
    /// <summary>
    /// Reads and writes one object per file. The Try forms never throw: a failed load gives
    /// default(T) and a failed save gives false.
    /// </summary>
    public interface ISaveLoadObjectService
    {
        T LoadObject<T>(string path);

        void SaveObject<T>(string path, T obj);

        T TryLoadObject<T>(string path);

        bool TrySaveObject<T>(string path, T obj);
    }
}
