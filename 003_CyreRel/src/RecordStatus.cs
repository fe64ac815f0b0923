/*
 * Lists the states a scan record can pass through, from creation through uploading, processing,
 * updates and deletion. Members take implicit values from 0 in declaration order, and the type is
 * marked serializable, so inserting or reordering members changes the numbers of every later
 * state.
 */
using System;

namespace CyreRel
{
    [Serializable]
    public enum RecordStatus
    {
        Created,
        NeedToUpdateServer,
        ServerUpdated,
        WaitToUpload,
        UploadComplete,
        LocalScan,
        Deleteing,
        Deleted,
        Processing,
        ShowMode,
        Uploading,
        WaitToProcess,
        CreatingVideo,
        Updating,
        UpdatingRapnet,
        DeletingRapnet,
        DowloadingFiles,
        WaitToUpdate,
        WaitToUpdateFromTable,
        UpdatingFromTable,
        WaitToUpdateCompanyDetails,
        UpdatingCompanyDetails,
        WaitToUpdateDefaults,
        UpdatingDefaults,
        WaitToUpdateB2c,
        UpdatingB2c,
        ForceDeleted,
        SaveScanSuccefully,
        SaveUpdate,
        Approved,
        Imported,
        LoadError,
        OnUploadingMonthForAws,
        changed,
        editing,
        UpdateSettings,
        PairToCreate
    }
}
