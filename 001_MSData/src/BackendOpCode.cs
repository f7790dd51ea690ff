namespace MS.Data
{
    /// <summary>
    /// Progress sub codes of the storage handlers. StorageVersionWasChanged has no sub code of its
    /// own, so it takes the first progress value that misses the game and runtime sets.
    /// </summary>
    public enum BackendOpCode : short
    {
        GetCurrentStorageVersion = MsProgressOperationSubCode.GetCurrentStorageVersion,
        StorageVersionWasChanged = 109
    }
}
