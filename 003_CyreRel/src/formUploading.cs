/*
 * Runs the background queue for scans. A WinForms timer ticks every ten seconds, reads the scans
 * from NewScansDB and sorts them by RecStatus into three queues: an upload list, a dictionary of
 * pending updates keyed by ScanNumber, and a processing list. The same tick then starts DoUpload
 * and DoUpdate on pool threads when the server is reachable or local storage is on, and starts
 * DoProcess on the UI thread. Each scan's prosses field is a busy marker that the tick and the
 * workers both read: 1 while a worker holds the scan, and 0 or -1 when it is free. The update
 * tasks show progress as "key-Name" entries in the per-kind list boxes, changed through
 * OnListThread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CyreRel
{
    public partial class formUploading : Form
    {

        /// <summary>
        /// Each imageProcessorWrapper call replaces this with a new instance and fills it from the
        /// ImageProcess event, so it holds only the progress of the latest run.
        /// </summary>
        ImageCropAndProcessEventArgs processingState;

        /// <summary>
        /// The tick fills this list and sets each entry's status to WaitToUpload. The tick removes
        /// an entry once it sees that scan at UploadComplete.
        /// </summary>
        public List<NewScan> scansToUpload = new List<NewScan>();
        /// <summary>
        /// Each tick appends every scan found at WaitToProcess. DoProcess walks the whole list but
        /// acts only on entries that are still at WaitToProcess.
        /// </summary>
        public List<NewScan> scansToProcess = new List<NewScan>();
        /// <summary>
        /// Keyed by ScanNumber. Concurrent, as the tick adds, DoUpdate enumerates and the update
        /// tasks remove entries on different threads.
        /// </summary>
        public IDictionary<int, NewScan> scansToUpdate = new ConcurrentDictionary<int, NewScan>(); 
        /// <summary>
        /// Gate for the update queue. While true, each tick tops scansToUpdate up to the cap. When
        /// a WaitToUpdate scan arrives and the cap is already reached, the gate closes. No new
        /// update scans are taken until the update tasks have emptied the dictionary. Example:
        /// online the cap is 10, so the 11th waiting scan closes the gate, and it reopens on the
        /// tick that finds the count at 0.
        /// </summary>
        bool refillscansToUpdate= true;
        /// <summary>
        /// The tick checks these handles only to log that a run is still active. It starts a new
        /// run without waiting for the previous one.
        /// </summary>
        public Task<bool> uploadTask;
        public Task<bool> UpdateTask;
        public Task<bool> ProssesTask;
        private System.Windows.Forms.Timer updaterTimer;
        /// <summary>
        /// Static, so UpdateRecStatus can restart it. Each new form instance replaces it.
        /// </summary>
        public static System.Windows.Forms.Timer uploaderTimer;
        int MaxUploads = 2; // SCANNER-44
        /// <summary>
        /// The timer starts here rather than on Load, so queue work begins as soon as the form is
        /// built, even while the form is hidden.
        /// </summary>
        public formUploading()
        {
            InitializeComponent();
            lbUploading.Items.Clear();
            uploaderTimer = new System.Windows.Forms.Timer();
            // Interval is in milliseconds: 10 * 1000 = 10000 ms, one tick every ten seconds.
            uploaderTimer.Interval = 10 * 1000; // 010 seconds
            uploaderTimer.Tick += uploadersTimerTick;
            uploaderTimer.Start();
        }

        /// <summary>
        /// Runs CreateNormalAndZoomImages for one scan on a pool thread, using the scan's
        /// saturation, hue, brightness, contrast and sharpen levels. Returns true once that call
        /// returns. Because the Task.Run is awaited inside the try, an exception thrown on the
        /// worker is rethrown at the await and turns into false.
        /// </summary>
        private async Task<bool> imageProcessorWrapper(NewScan NS)
        {
            try
            {
                string scansFolder = Globals.local_path + "\\data\\scans\\";
                string sourceScanFolder = NS.ScanID.ToString();
                ImageProcessor imageProcessor = new ImageProcessor();
                processingState = new ImageCropAndProcessEventArgs();
                // Progress events from the processor are copied into processingState.
                imageProcessor.ImageProcess += (ImageCropAndProcessEventArgs eventParams) =>
                {
                    processingState.TotalFiles = eventParams.TotalFiles;
                    processingState.currentImage = eventParams.currentImage;
                };

                if (Globals.ImageProcessorStop)
                {
                    Globals.ImageProcessorStop = false;
                }

                return await Task.Run(() =>
                {
                    Utils.LogInfo("###imageProcessor:" +
                                  scansFolder +
                                  ", sourceScanFolder:" + sourceScanFolder +
                                  ", FolderScanID:" + NS.ScanID.ToString() +
                                  ", saturationLevel:" + NS.saturationLevel +
                                  ", brightnessLevel:" + NS.brightnessLevel +
                                  ", contrastLevel:" + NS.contrastLevel +
                                  ", sharpenLevel:" + NS.sharpenLevel + "###");

                    imageProcessor.CreateNormalAndZoomImages(scansFolder, NS.LocalTempScanFolder, NS.ScanID, NS, false,
                        NS.saturationLevel, NS.hueLevel, NS.brightnessLevel, NS.contrastLevel, NS.sharpenLevel);
                    return true;
                });
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Timer handler, also called directly by UpdateRecStatus with null arguments, which it
        /// never reads. First it sorts every live scan into the queues, then it starts the workers
        /// for any queue that is not empty. Because it runs on the UI thread, DoProcess's
        /// continuations come back to that thread too.
        /// </summary>
        private void uploadersTimerTick(object sender, EventArgs e)
        {
            if (uploadTask != null)
            {

                if (!uploadTask.IsCompleted)
                {
                    Utils.LogInfo("uploader in work");
                }
                
            }
            if (UpdateTask != null)
            {

                if (!UpdateTask.IsCompleted)
                {
                    Utils.LogInfo("updater in work");
                }
                
            }

            // Deleted scans and scans flagged Changed are left out. Inside the ForEach lambda,
            // return ends only the current scan's handling, like continue in a loop.
            NewScansDB.GetScans(null, false, true)
                .Where(scanResult => scanResult.RecStatus != RecordStatus.Deleted &&
                                     !scanResult.Changed)
                .ToList()
                .ForEach(currentScan =>
                {
                    #region WaitToUpload
                    // && binds tighter than ||. A scan qualifies when it is at WaitToUpload or
                    // ShowMode with a non-empty Name, or when it is at Uploading with prosses
                    // below 0 (an upload that finished without reaching UploadComplete). Example:
                    // Uploading with prosses -1 qualifies even with an empty Name.
                    if ((currentScan.RecStatus == RecordStatus.WaitToUpload ||
                         currentScan.RecStatus == RecordStatus.ShowMode) &&
                        !String.IsNullOrEmpty(currentScan.Name) ||
                         (currentScan.RecStatus == RecordStatus.Uploading && currentScan.prosses < 0 ))
                    {
                        // The cap is 1 scan with NoInternet set and 10 otherwise. In show mode
                        // there is no cap.
                        if (scansToUpload.Count < (Globals.settings.NoInternet ? 1 : 10) || Globals.settings.showMode) // SCANNER-286
                        {
                            // Duplicates are found by ScanNumber and Name, so a scan queued on an
                            // earlier tick is not added again, even when this tick's object is a
                            // different instance.
                            if (!ScanInList(scansToUpload, currentScan))
                            {
                                // The status is set in memory only, so DoUpload, which takes only
                                // WaitToUpload or ShowMode, will also take a scan re-queued from
                                // Uploading.
                                currentScan.RecStatus = RecordStatus.WaitToUpload;
                                scansToUpload.Add(currentScan);   
                            }
                        }
                    }
                    #endregion
                    #region WaitToUpdate
                    // The substring test matches every status whose name contains WaitToUpdate,
                    // such as the five cases PreUpdate handles.
                    if (currentScan.RecStatus.ToString().Contains("WaitToUpdate"))
                    {
                        if (refillscansToUpdate)
                        {
                            if (scansToUpdate.Count < (Globals.settings.NoInternet ? 1 : 10)) // SCANNER-286
                            {
                                if(!scansToUpdate.ContainsKey(currentScan.ScanNumber))
                                {
                                    // prosses 0 marks the scan as free; PreUpdate skips any scan
                                    // whose prosses is above 0.
                                    currentScan.prosses = 0;
                                    scansToUpdate.Add(currentScan.ScanNumber, currentScan);
                                }
                            }
                            else
                            {
                                refillscansToUpdate = false;
                            }
                        }
                        else
                        {
                            if (scansToUpdate.Count == 0)
                            {
                                refillscansToUpdate = true;
                            }
                            // While the gate is closed, this scan's remaining checks are skipped
                            // for this tick.
                            return;
                        }
                        

                    }
                    #endregion
                    #region  WaitToProcess
                    // This queue has no cap and is not filtered by server access.
                    if (currentScan.RecStatus == RecordStatus.WaitToProcess)
                    {
                        scansToProcess.Add(currentScan);
                    }
                    #endregion
                    #region Remove from list
                    // A finished scan leaves both queues. The dictionary entry is found by
                    // ScanNumber.
                    if (currentScan.RecStatus == RecordStatus.UploadComplete)
                    {
                        if (scansToUpload.Contains(currentScan))
                        {
                            scansToUpload.Remove(currentScan);
                        }
                        if (scansToUpdate.ContainsKey(currentScan.ScanNumber))
                        {
                            scansToUpdate.Remove(currentScan.ScanNumber);
                        }
                    }
                    #endregion
                    #region Force Upload
                    // Handles a scan left at Processing whose temp folder is gone. If the video
                    // file exists, the scan is counted toward a move to WaitToUpload. If the video
                    // is missing and it is not a pair scan, it is counted toward deletion.
                    if ((currentScan.RecStatus == RecordStatus.Processing && !Directory.Exists(currentScan.LocalTempScanFolder)))
                    {
                        if (File.Exists(currentScan.LocalScanFolder + @"/video.mp4"))
                        {
                            // The counter lives on the scan object. Example: when it reaches 3,
                            // the scan is not busy (prosses is not 1) and it is not already
                            // queued, its status changes.
                            currentScan.scanInProcessingCount++;
                            if (currentScan.prosses != 1 && (currentScan.scanInProcessingCount >= 3 && !ScanInList(scansToUpload, currentScan)))
                            {
                                Utils.LogInfo("formUploading/uploadersTimerTick: Changing status to Waiting to upload");
                                currentScan.ChangeScanStatus(RecordStatus.WaitToUpload);
                                // The status has just changed, so the rest of this scan's handling
                                // is skipped for this tick.
                                return;
                            }
                        }
                        else if(!currentScan.PairScan)
                        {
                            currentScan.scanInProcessingShouldDeleteCount++;
                            if (currentScan.scanInProcessingShouldDeleteCount >= 3)
                            {
                                Utils.LogInfo("formUploading/uploadersTimerTick: trying to delete the scan");
                                // The first DeleteScan call is tried first. The second argument
                                // set is used only if the first call returns false.
                                if (!currentScan.DeleteScan(false, true))
                                {
                                    currentScan.DeleteScan(true, true);
                                }

                                // The counter resets after each attempt, so another attempt needs
                                // three more such ticks.
                                currentScan.scanInProcessingShouldDeleteCount = 0;
                            }

                        }
                    }
                    #endregion
                });
            // Uploads and updates start only with server access or local storage. SetThreadName
            // always returns true, so the && only names the pool thread before the work runs.
            if ( Globals.sysChecks.HasServerAccess || Globals.settings.local_storage)
            {
                if (scansToUpload.Count > 0)
                {
                    uploadTask = Task.Run(() => SetThreadName("DoUpload") && DoUpload());
                }

                if (scansToUpdate.Count > 0)
                {
                    UpdateTask = Task.Run(() => SetThreadName("DoUpdate") && DoUpdate());
                }
            }

            if (scansToProcess.Count > 0)
            {
                // DoProcess runs on the UI thread until its first await and returns a Task at that
                // point. The logged status shows whether it was still running at that moment.
                ProssesTask = DoProcess();
                Utils.LogInfo("ProssesTask = DoProcess();  " + ProssesTask.Status.ToString());
            }
           
        }

        /// <summary>
        /// A thread's Name can be set only once, and pool threads are reused, so a second set can
        /// throw. The exception is ignored so the chained work still runs.
        /// </summary>
        private bool SetThreadName(string name)
        {
            try
            {
                Thread.CurrentThread.Name = name;
            }
            catch
            {

            }
            return true;
        }

        /// <summary>
        /// The list boxes belong to the UI thread once the form has a handle, so the update tasks
        /// change them through BeginInvoke; before that they are changed on the calling thread.
        /// </summary>
        private void OnListThread(Action change)
        {
            if (InvokeRequired)
            {
                // BeginInvoke posts the change without waiting, so the worker continues before the
                // list box is updated.
                BeginInvoke(change);
            }
            else
            {
                change();
            }
        }

        /// <summary>
        /// Processes the queued scans one after another, awaiting each. A pair scan goes to
        /// Utils.CreatePair, and any other scan goes to imageProcessorWrapper. Returns false only
        /// when the list is empty, and true otherwise, whatever the results.
        /// </summary>
        private async Task<bool> DoProcess()
        {
            if (scansToProcess.Count <= 0) return false;
            bool PresessStatus = true;
            
            foreach (var currentScanToProsses in scansToProcess)
            {
               if (currentScanToProsses.RecStatus == RecordStatus.WaitToProcess)
               {
                    // prosses 1 stops the tick's Process-to-Upload rule from moving this scan
                    // while its images are being built.
                    currentScanToProsses.prosses = 1;
                    currentScanToProsses.RecStatus = RecordStatus.Processing;
                    if (!currentScanToProsses.PairScan)
                    {
                        // Results are combined with &=, so after one failure PresessStatus stays
                        // false for the rest of this run. Later scans in the same run then stay at
                        // Processing even if they succeed.
                        PresessStatus &= await imageProcessorWrapper(currentScanToProsses);
                    }
                    else
                    {
                        PresessStatus &= await Utils.CreatePair(currentScanToProsses, default);
                    }
                    

                    if (PresessStatus)
                    {
                        // WaitToUpload with prosses -1 lets the next tick take the scan into
                        // scansToUpload, provided its Name is not empty.
                        currentScanToProsses.RecStatus = RecordStatus.WaitToUpload;
                        currentScanToProsses.prosses = -1;
                        lbProcess.Items.Remove(scansToProcess[0].Name);
                    }
               }
               
            }
            return true;
        }

        /// <summary>
        /// ConcurrentDictionary allows this enumeration while update tasks remove entries.
        /// PreUpdate only starts a task per scan, so this returns before any update finishes.
        /// </summary>
        private bool DoUpdate()
        {
            foreach (var NS in scansToUpdate)
            {
                PreUpdate(NS.Value, NS.Key);
            }
            return true;
        }

        /// <summary>
        /// Starts one unawaited task for each scan at WaitToUpload or ShowMode and returns true at
        /// once. The results are not reported back to the tick.
        /// </summary>
        private bool DoUpload()
        {
            bool uploader = true;
            
            foreach (var scanResult in scansToUpload)
            {
               
                if (scanResult.RecStatus == RecordStatus.WaitToUpload ||
                    scanResult.RecStatus == RecordStatus.ShowMode )
                {

                    // prosses is set to 1 before the task starts. The status turns to Uploading
                    // only inside the task.
                    scanResult.prosses = 1;
                    Task.Run(() =>
                    {
                        scanResult.RecStatus = RecordStatus.Uploading;
                        uploader &= (scanResult.DoUpload(true));
                        // After a successful upload, the head of Globals.scanRes is removed if it
                        // is non-null and already at UploadComplete.
                        if (uploader && Globals.scanRes.Count!=0 && Globals.scanRes.First()!=null && Globals.scanRes.First().RecStatus == RecordStatus.UploadComplete)
                        {
                            Globals.scanRes.RemoveAt(0);
                            _ = scanResult.Image;
                            if (scanResult.PairScan)
                            {
                                try
                                {
                                    // For a pair scan the data is reloaded from NewScansDB. Any
                                    // exception from the reload is ignored.
                                    NewScansDB.LoadData();
                                }
                                catch
                                {

                                }
                            }
                        }
                        // Set whatever the upload result. A scan left at Uploading therefore meets
                        // the tick's Uploading with prosses below 0 rule and is queued again.
                        scanResult.prosses = -1;
                    });
                }
            }
            return true;

        }

        /// <summary>
        /// Saves a scan that is at WaitToUpload, or at ShowMode while show mode is on, then runs a
        /// tick at once instead of waiting up to ten seconds. The timer is started again in case it
        /// was stopped. A null scan does nothing.
        /// </summary>
        public void UpdateRecStatus(NewScan current)
        { 
            if (current != null)
            {
                if (current.RecStatus == RecordStatus.WaitToUpload ||
                    (Globals.settings.showMode && current.RecStatus == RecordStatus.ShowMode))
                {
                    current.AddUpdateScanInDB(false, false, "fornUpdating/UpdateRecStatus 321");
                    uploadersTimerTick(null, null);
                    uploaderTimer.Start();
                }
            }
        }

         /// <summary>
         /// Matches on both ScanNumber and Name. String.Compare treats two null names as equal.
         /// </summary>
         private bool ScanInList(List<NewScan> NSlist, NewScan NS)
         {
            bool IsIn = false; 
            NSlist.ForEach(x =>
             {
                 if (x.ScanNumber == NS.ScanNumber && String.Compare(x.Name, NS.Name) == 0)
                 {
                     IsIn = true;
                 }
             });
             return IsIn;
        }

        private void formUploading_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The close is cancelled and the form is only hidden, so the instance and its timer keep
        /// running and the form can be shown again.
        /// </summary>
        private void formUploading_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Starts one background update for a queued scan, chosen by its status. Returns at once if
        /// the scan is already held (prosses above 0). DoUpdate calls this on every tick, so
        /// without that check each tick would start a second task for the same scan. The status is
        /// saved first so the continuation can restore it. key equals NS.ScanNumber because the
        /// dictionary is keyed by ScanNumber.
        /// </summary>
        private void PreUpdate(NewScan NS,int key)
         {
             if (NS.prosses > 0)
             {
                 return;
             }
             NS.prosses = 1;
            RecordStatus ScanStatus = NS.RecStatus;
       
            Task<bool> upddateTask;


            switch (ScanStatus)
            {
                 case RecordStatus.WaitToUpdateFromTable:
                    
                    upddateTask = Task.Run(() =>
                    {

                        // The entry is added before the update runs and removed only on success,
                        // so a failed scan stays listed until a later attempt succeeds.
                        if (!lbFromTable.Items.Contains(NS.ScanNumber.ToString() + "-" + NS.Name))
                        {
                            OnListThread(() => lbFromTable.Items.Add(key.ToString() + "-" + NS.Name));
                        }
                        
                        if (NS.DoUpdateFromTable())
                        {
                            // The dictionary entry is removed only when both the update and the
                            // status change succeed; otherwise the scan stays queued for the next
                            // DoUpdate.
                            if (NS.ChangeScanStatus(RecordStatus.UploadComplete))
                            {
                                scansToUpdate.Remove(key);
                                OnListThread(() => lbFromTable.Items.Remove(key.ToString() + "-" + NS.Name));
                                return true;
                            }
                            Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "ChangeScanStatus(WaitToUpdateFromTable) Failed with status false");
                        }
                        else
                        {
                            Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "DoUpdateFromTable() Failed with status false");
                        }
                       
                        return false;
                    });
                     break;
                case RecordStatus.WaitToUpdateDefaults:
                    
                    upddateTask = Task.Run(() =>
                    {
                        if (!lbDefaults.Items.Contains(NS.ScanNumber.ToString() + "-" + NS.Name))
                        {
                            OnListThread(() => lbDefaults.Items.Add(key.ToString() + "-" + NS.Name));
                        }
                        if (NS.DoUpdateDefaults())
                        {
                            if (NS.ChangeScanStatus(RecordStatus.UploadComplete))
                            {
                                scansToUpdate.Remove(key);
                                OnListThread(() => lbDefaults.Items.Remove(key.ToString() + "-" + NS.Name));
                                return true;
                            }
                             Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "ChangeScanStatus(WaitToUpdateDefaults) Failed with status false ");
                        }
                        else
                        {
                            Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "DoUpdateDefaults() Failed with status false");
                        }
                        return false;
                    });
                     break;
                case RecordStatus.WaitToUpdateCompanyDetails:
                   
                    upddateTask = Task.Run(() =>
                    {
                        if (!lbCompanyDetails.Items.Contains(NS.ScanNumber.ToString() + "-" + NS.Name))
                        {
                            OnListThread(() => lbCompanyDetails.Items.Add(key.ToString() + "-" + NS.Name));
                        }
                        if (NS.DoUpdateCompanyDetails())
                        {
                            if (NS.ChangeScanStatus(RecordStatus.UploadComplete))
                            {
                                scansToUpdate.Remove(key);
                                OnListThread(() => lbCompanyDetails.Items.Remove(key.ToString() + "-" + NS.Name));
                                return true;
                            }
                            Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "ChangeScanStatus(WaitToUpdateCompanyDetails) Failed with status false ");
                        }
                        else
                        {
                            Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "DoUpdateCompanyDetails() Failed with status false");
                        }
                        return false;
                    });
                     break;
                 case RecordStatus.WaitToUpdateB2c:
                   
                     upddateTask = Task.Run(() =>
                     {
                         if (!lbB2c.Items.Contains(NS.ScanNumber.ToString() + "-" + NS.Name))
                         {
                             OnListThread(() => lbB2c.Items.Add(key.ToString() + "-" + NS.Name));
                         }
                         if (NS.DoUpdateB2c())
                         {
                             if (NS.ChangeScanStatus(RecordStatus.UploadComplete))
                             {
                                 scansToUpdate.Remove(key);
                                OnListThread(() => lbB2c.Items.Remove(key.ToString() + "-" + NS.Name));
                                return true;
                             }
                             Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "ChangeScanStatus(WaitToUpdateB2c) Failed with status false ");
                         }
                         else
                         {
                             Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "DoUpdateB2c() Failed with status false");
                         }
                         return false;
                     });
                     break;
                 case RecordStatus.WaitToUpdate:
                   
                     upddateTask = Task.Run(() =>
                     {
                         if (NS.DoUpdate(true))
                         {
                             // The status is changed in memory before saving. If the save fails,
                             // the status goes back to WaitToUpdate and prosses to 0. The false
                             // result then makes the continuation restore the saved status too.
                             NS.RecStatus = RecordStatus.UploadComplete;
                             if (!NS.AddUpdateScanInDB(false, false, null))
                             {
                                 NS.RecStatus = RecordStatus.WaitToUpdate;
                                 NS.prosses = 0;
                                 Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "AddUpdateScanInDB(WaitToUpdate) Failed with status false");
                             }
                             else
                             {
                                 scansToUpdate.Remove(key);
                                 return true;
                             }
                         }
                         else
                         {
                             Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "DoUpdate() Failed with status false");
                         }
                         return false;
                     });

                     break;
                default:
                     // Reached when the status is none of the handled kinds, for example after it
                     // changed since the tick queued the scan. This returns true, so the status is
                     // kept, but the entry stays in scansToUpdate.
                     upddateTask = Task.Run(() =>
                     {
                         Utils.LogInfo("BackgroundUploaderViewModel/DoUpdate", "STATUS", "Scan Was Not Catched");
                         return true;
                     });
                     break;
             }

           
            // Runs after every case: on false or a throw the saved status comes back, and prosses
            // returns to 0 so the next DoUpdate tries again.
            upddateTask.ContinueWith(
                     task =>
                     {
                         // When the task is faulted, || stops before task.Result, which would
                         // throw.
                         if (task.IsFaulted || !task.Result)
                         {
                             NS.RecStatus = ScanStatus;
                         }

                         NS.prosses = 0;
                     }
                     );

        }

         
    }
}
