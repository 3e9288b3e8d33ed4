namespace SDKLibrary.Service
{
    /// <summary>
    /// Writes its settings to a device.
    /// </summary>
    public interface IDeviceWrite
    {
        /// <summary>
        /// Writes the settings; returns the result of the write.
        /// </summary>
        int WriteTable();
    }
}
