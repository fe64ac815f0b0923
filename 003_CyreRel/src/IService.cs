namespace CyreRel
{
    /// <summary>
    /// Optional defaults are compiled into callers, so changing deleteFiles or isOverwriteMode
    /// defaults needs callers rebuilt.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Вызов для загрузки данных
        /// </summary>
        bool Upload(NewScan scanResult, bool deleteFiles = true);

        /// <summary>
        /// Вызов для обновления
        /// </summary>
        bool Update(NewScan scanResult);

        /// <summary>
        /// Вызов для удаления
        /// </summary>
        bool Delete(ScanResult scanResult, bool isOverwriteMode = false);

        /// <summary>
        /// Вызов для загрузки данных
        /// </summary>
        bool Upload(ScanResult scanResult, bool deleteFiles = true);

        /// <summary>
        /// Вызов для обновления
        /// </summary>
        bool Update(ScanResult scanResult);

        /// <summary>
        /// Вызов для удаления
        /// </summary>
        bool Delete(NewScan scanResult, bool isOverwriteMode = false);
        
        GalrodorAPI.ServiceType GetServiceType();
    }
}
