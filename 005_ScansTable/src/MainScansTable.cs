/*
 * Handles user actions in the scans grid: undoing a pending row edit, turning option checkboxes
 * back off when a feature flag from Globals.TorberioAPI is off, attaching or clearing a
 * certificate file, pushing or removing selected scans' links through the remote calls on NewScan,
 * and saving selected scans into a ZIP. The cancelScanedit field is shared state: Button_Click_3
 * sets it around a restore, and Zoom_Checked reads it. The remote and download handlers do their
 * work on a pool thread. They send any window creation back through Dispatcher.Invoke and end in a
 * continuation scheduled on the UI context. While that work runs, each scan's RecStatus is set to
 * a working value and is then set back to SaveScanSuccefully. CreateYesNoQuestionDialog is the
 * shared modal-message helper.
 */
using CyreRel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace ScansTable
{
	public partial class MainScansTable : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Undoes the pending change on the first changed scan. If that scan is in edit mode, the
		/// user must confirm first. The scan is then restored by number, and the grid's current
		/// position is put back.
		/// </summary>
		private void Button_Click_3(object sender, RoutedEventArgs e)
		{
			// Commits any open cell edit first, so a value typed but not yet committed still
			// counts when the Changed flags are searched.
			dgUsers.CommitEdit();
			// Saved before the restore so the grid's current item can be moved back to the same
			// index afterwards.
			int currentPosition = dgUsers.Items.CurrentPosition;
			// Only the first scan flagged Changed is handled. With none flagged there is nothing
			// to undo, and the method leaves before touching any state.
			NewScan tempObj = (from x in scans
			where x.Changed
			select x).FirstOrDefault();
			if (tempObj == null)
			{
				return;
			}
			// A changed scan that is not in edit mode is restored without asking.
			if (tempObj.edit)
			{
				Confirm confirm = new Confirm(ConfirmMessageType.YesNoButtons);
				confirm.Header = "Attention";
				confirm.TopMessage = "You are about to cancel editing. \r\n Are you sure you would like to cancel?";
				confirm.ShowDialog();
				if (confirm.Value)
				{
					// While this is true, Zoom_Checked skips its feature prompt. It is cleared
					// again only after RestoreScan has run.
					cancelScanedit = true;
					// The PDF removed belongs to the scan returned by GetChangedScan and sits
					// directly under Globals.local_path, named by its certificate number. An empty
					// number is skipped, and any IO error is swallowed so the cancel still goes
					// ahead.
					NewScan changedScan = NewScansDB.GetChangedScan();
					try
					{
						string certFile = Globals.local_path + "\\" + changedScan.Cert_Number + ".pdf";
						if (!string.IsNullOrEmpty(changedScan.Cert_Number) && File.Exists(certFile))
						{
							File.Delete(certFile);
						}
					}
					catch
					{
					}
				}
				else
				{
					// Answering no leaves the scan, its Changed flag and the flag above untouched.
					return;
				}
			}
			// The Changed flag is cleared before the restore. A later click then finds no changed
			// scan and returns at once.
			tempObj.Changed = false;
			NewScansDB.RestoreScan(tempObj.ScanNumber);
			cancelScanedit = false;
			dgUsers.Items.MoveCurrentToPosition(currentPosition);
			try
			{
				// Records the grid row that holds the clicked button. If the sender is not a
				// Button, the previous row object stays as it was, and any failure is ignored.
				if (sender is Button button)
				{
					DataGridRow row = DataGridRow.GetRowContainingElement(button);
					TempDgrSelectedRowObj = row;
				}
			}
			catch
			{
			}
			CyreRel.Globals.TableChange = false;
		}

		private void PairHyperlink_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(((Hyperlink)sender).NavigateUri.ToString());
		}

		private void DgUsers_MouseWheel(object sender, MouseWheelEventArgs e)
		{
		}

		private void TextBlock_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		private void B2cPopUpText_Click(object sender, RoutedEventArgs e)
		{
			Uri uri = new Uri("https://www.scanvendor.example");
			Process.Start(uri.AbsoluteUri);
		}

		private void b2cPopUpButton_Click(object sender, RoutedEventArgs e)
		{
			B2cPopup.IsOpen = false;
		}

		/// <summary>
		/// GTG_Checked, Zoom_Checked and Size_Checked share one pattern. When the LUSTER feature is
		/// off, they show the support message and set the row's scan property back to false.
		/// </summary>
		private void GTG_Checked(object sender, RoutedEventArgs e)
		{
			NewScan scanObj = (NewScan)((CheckBox)sender).DataContext;
			if (!Globals.TorberioAPI.GetFeatures(Features.LUSTER))
			{
				contactTorbeRioToEnable();
				scanObj.GTG = false;
			}
		}

		private void Zoom_Checked(object sender, RoutedEventArgs e)
		{
			NewScan scanObj = (NewScan)((CheckBox)sender).DataContext;
			// Unlike the other two handlers, this one stays silent while an edit is being
			// cancelled, so restoring a scan does not pop the feature message.
			if (!Globals.TorberioAPI.GetFeatures(Features.LUSTER) && !cancelScanedit)
			{
				contactTorbeRioToEnable();
				scanObj.Zoom = false;
			}
		}

		private void Size_Checked(object sender, RoutedEventArgs e)
		{
			NewScan scanObj = (NewScan)((CheckBox)sender).DataContext;
			if (!Globals.TorberioAPI.GetFeatures(Features.LUSTER))
			{
				contactTorbeRioToEnable();
				scanObj.Size = false;
			}
		}

		private void B2cPopUpText2_MouseEnter(object sender, MouseEventArgs e)
		{
			b2cPopUp.Cursor = System.Windows.Input.Cursors.Hand;
		}

		private void B2cPopUpText2_MouseLeave(object sender, MouseEventArgs e)
		{
			b2cPopUp.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		/// <summary>
		/// B2cPopUpText_Click ignores its arguments, so passing null for the event data is harmless
		/// here.
		/// </summary>
		private void B2cPopUpText2_MouseDown(object sender, MouseButtonEventArgs e)
		{
			B2cPopUpText_Click(sender, null);
			b2cPopUp.IsOpen = false;
		}

		private void CertButton_Click(object sender, RoutedEventArgs e)
		{
			certPopUp.IsOpen = false;
		}

		private void UpLoadCertButton_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Multiselect = false;
			// Uses a single filter entry, so one choice shows PDF and all the image types
			// together.
			ofd.Filter = "PDF (*.pdf), JPG (*.jpg,*.jpeg), BMP (*.bmp), PNG (*.png), TIFF (*.tif, *.tiff)|*.jpg;*.jpeg;*.bmp;*.png;*.tif;*.tiff;*.pdf;";
			// If the dialog is cancelled, the scan's certFile is left unchanged.
			if (ofd.ShowDialog() == true)
			{
				NewScan scanObj = (NewScan)((Button)sender).DataContext;
				scanObj.certFile = ofd.FileName;
			}
		}

		private void btnUpdateRapnet_Click(object sender, RoutedEventArgs e)
		{
			// With local storage on, the network check is skipped entirely.
			if (!Globals.settings.local_storage && !Utils.CheckNetwork(false))
			{
				Confirm message = new Confirm(ConfirmMessageType.OkButton);
				message.Header = "Information";
				message.TopMessage = "No Intenet Connection";
				message.ShowDialog();
				return;
			}
			Globals.TorberioAPI.GetFeatures();
			if (!Globals.TorberioAPI.GetFeatures(Features.RapnetIntegration))
			{
				Confirm message2 = new Confirm(ConfirmMessageType.OkButton);
				message2.Header = "Information";
				message2.TopMessage = "To enable this feature please contact GalroDor Support.";
				message2.ShowDialog();
				Utils.LogInfo("formmyscans/btnRapnetUpdate_Click: Rapnet feature disabled");
				return;
			}
			// The remote calls run on a pool thread, so the UI stays responsive while each
			// selected scan is sent in turn.
			Task.Run(delegate
			{
				List<RapnetAPIResult> list = new List<RapnetAPIResult>();
				(from x in Enumerable.Where(NewScansDB.OldScans, (NewScan x) => x.IsSelected)
				select x).ToList().ForEach(delegate(NewScan x)
				{
					// The selection is queried afresh each time. It stays the same until the final
					// loop clears IsSelected.
					x.RecStatus = RecordStatus.SaveUpdate;
				});
				StringBuilder stringBuilder = new StringBuilder();
				(from x in Enumerable.Where(NewScansDB.OldScans, (NewScan x) => x.IsSelected)
				select x).ToList().ForEach(delegate(NewScan x)
				{
					// Calls are made one scan at a time, and every result is kept in list for the
					// tallies below.
					list.Add(x.updateScanToRapnet());
				});
				// Each count covers one error code shown here. The messages below pair the codes
				// with their meaning.
				int successCount = list.Count((RapnetAPIResult y) => y.ErrorCode == 0);
				int failedCount = list.Count((RapnetAPIResult y) => y.ErrorCode == 1001);
				int notMatchCount = list.Count((RapnetAPIResult y) => y.ErrorCode == 9003);
				int accountErrorCount = list.Count((RapnetAPIResult y) => y.ErrorCode == 9004);
				int serverErrorCount = list.Count((RapnetAPIResult y) => y.ErrorCode == 5001 || y.ErrorCode == 6001);
				// For example, with 3 selected, 2 returning 0 and 1 returning 9003, the success
				// line reads "2 links...". No all-equal branch matches (1 is not 3), so the last
				// branch lists the failed scan's name.
				if (successCount > 0)
				{
					stringBuilder.AppendLine(successCount + " links were successfully updated on Rapnet.");
				}
				// With no scans selected, the list is empty. failedCount 0 then equals list.Count
				// 0, so this first problem message is the one shown.
				if (failedCount == list.Count)
				{
					stringBuilder.Append("There was a problem to update the scans link on Rapnet. Please try again later.");
				}
				else if (notMatchCount == list.Count)
				{
					stringBuilder.Append("The selected scans does not match to Rapnet’s records");
				}
				else if (accountErrorCount == list.Count)
				{
					stringBuilder.Append("There is a problem with the Rapnet Account ID. Please check your Rapnet settings and try again.");
				}
				else if (serverErrorCount == list.Count)
				{
					stringBuilder.Append("There was a problem with Rapnet server.Please try again later.");
				}
				else if (successCount < list.Count && Enumerable.Any(list, (RapnetAPIResult y) => y.ErrorCode != 0))
				{
					stringBuilder.AppendLine("");
					stringBuilder.AppendLine("There was a problem to update the following scans link:");
					foreach (RapnetAPIResult failed in list.Where((RapnetAPIResult y) => y.ErrorCode != 0))
					{
						stringBuilder.AppendLine(string.Format(failed.ScanName ?? ""));
					}
				}
				(from x in Enumerable.Where(NewScansDB.OldScans, (NewScan x) => x.IsSelected)
				select x).ToList().ForEach(delegate(NewScan x)
				{
					// Every selected scan is reset and saved whatever its own result was. Clearing
					// IsSelected empties the selection for the next run.
					x.RecStatus = RecordStatus.SaveScanSuccefully;
					x.IsSelected = false;
					x.AddUpdateScanInDB();
				});
				// A window must be created on the UI thread, not on this pool thread.
				Dispatcher.Invoke(() => CreateYesNoQuestionDialog(1, "Information", stringBuilder.ToString()));
			}).ContinueWith(delegate
			{
				// Scheduled on the captured UI context, so touching the checkbox is allowed here.
				// It runs whether or not the task faulted.
				chkWspSelectAll.IsChecked = false;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void btnDeleteRapnet_Click(object sender, RoutedEventArgs e)
		{
			if (!Globals.settings.local_storage && !Utils.CheckNetwork(false))
			{
				Confirm message = new Confirm(ConfirmMessageType.OkButton);
				message.Header = "Information";
				message.TopMessage = "No Intenet Connection";
				message.ShowDialog();
				return;
			}
			if (!Globals.TorberioAPI.GetFeatures(Features.RapnetIntegration))
			{
				Confirm message2 = new Confirm(ConfirmMessageType.OkButton);
				message2.Header = "Information";
				message2.TopMessage = "To enable this feature please contact GalroDor Support.";
				message2.ShowDialog();
				Utils.LogInfo("formmyscans/btnRapnetUpdate_Click: Rapnet feature disabled");
				AllbuttonClick();
				return;
			}
			Task.Run(delegate
			{
				// The connection is checked again on the pool thread before any remote call is
				// made.
				if (!Globals.settings.local_storage && !Utils.CheckNetwork(false))
				{
					// A window must be created on the UI thread, not on this pool thread.
					Dispatcher.Invoke(() =>
					{
						Confirm message3 = new Confirm(ConfirmMessageType.OkButton);
						message3.Header = "Error";
						message3.TopMessage = "No Internet Connection";
						message3.ShowDialog();
						AllbuttonClick();
					});
					return;
				}
				(from x in Enumerable.Where(NewScansDB.OldScans, (NewScan x) => x.IsSelected)
				select x).ToList().ForEach(delegate(NewScan x)
				{
					x.RecStatus = RecordStatus.DeletingRapnet;
				});
				List<RapnetAPIResult> list = new List<RapnetAPIResult>();
				(from x in Enumerable.Where(NewScansDB.OldScans, (NewScan x) => x.IsSelected)
				select x).ToList().ForEach(delegate(NewScan x)
				{
					list.Add(x.deleteScanFromRapnet());
				});
				StringBuilder stringBuilder = new StringBuilder();
				int successCount = list.Count((RapnetAPIResult x) => x.ErrorCode == 0);
				// Results of -1 are taken as scans that are not on the remote service. They are
				// left out of the all-equal comparisons below, which use list.Count minus this
				// count.
				int notOnRapnetCount = list.Count((RapnetAPIResult x) => x.ErrorCode == -1);
				int failedCount = list.Count((RapnetAPIResult x) => x.ErrorCode == 1001);
				int accountErrorCount = list.Count((RapnetAPIResult x) => x.ErrorCode == 9004);
				int serverErrorCount = list.Count((RapnetAPIResult x) => x.ErrorCode == 7001);
				if (successCount > 0)
				{
					stringBuilder.AppendLine(successCount + " links were successfully deleted from Rapnet.");
				}
				if (notOnRapnetCount == list.Count)
				{
					stringBuilder.AppendLine("The scans you chose are not on Rapnet.");
				}
				else if (failedCount == list.Count - notOnRapnetCount)
				{
					stringBuilder.Append("There was a problem to delete the scans link. Please try again later.");
				}
				else if (accountErrorCount == list.Count - notOnRapnetCount)
				{
					stringBuilder.Append("There is a problem with the Rapnet Account ID. Please check your Rapnet settings and try again.");
				}
				else if (serverErrorCount == list.Count - notOnRapnetCount)
				{
					stringBuilder.Append("There was a problem with Rapnet server. Please try again later.");
				}
				else if (successCount < list.Count - notOnRapnetCount && Enumerable.Any(list, (RapnetAPIResult x) => x.ErrorCode != 0 && x.ErrorCode != -1))
				{
					stringBuilder.AppendLine("");
					stringBuilder.AppendLine("There was a problem to delete the following scans link:");
					foreach (RapnetAPIResult failed in list.Where((RapnetAPIResult x) => x.ErrorCode != 0 && x.ErrorCode != -1))
					{
						stringBuilder.AppendLine($"{failed.ScanName ?? ""}");
					}
				}
				(from x in Enumerable.Where(NewScansDB.OldScans, (NewScan x) => x.IsSelected)
				select x).ToList().ForEach(delegate(NewScan x)
				{
					x.RecStatus = RecordStatus.SaveScanSuccefully;
					x.IsSelected = false;
					x.AddUpdateScanInDB();
				});
				// A window must be created on the UI thread, not on this pool thread.
				Dispatcher.Invoke(() => CreateYesNoQuestionDialog(1, "Information", stringBuilder.ToString()));
			}).ContinueWith(delegate
			{
				chkWspSelectAll.IsChecked = false;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void DownloadBtn_Click(object sender, RoutedEventArgs e)
		{
			// A fresh GUID names a working folder under local_path/data. It keeps one download's
			// files apart from any other download's.
			string ProssesFolder = Guid.NewGuid().ToString();
			if (!Globals.settings.local_storage && !Utils.CheckNetwork(false))
			{
				Confirm message = new Confirm(ConfirmMessageType.OkButton);
				message.Header = "Information";
				message.TopMessage = "No Intenet Connection";
				message.ShowDialog();
				return;
			}
			bool exists = Directory.Exists(Globals.local_path + "/data/" + ProssesFolder);
			if (!exists)
			{
				Directory.CreateDirectory(Globals.local_path + "/data/" + ProssesFolder);
			}
			// The scans gathered here are the ones marked as downloading. That status is reset on
			// cancel, on success and on failure.
			List<NewScan> NS = NewScansDB.GetScans(null, true, true);
			NS.ForEach(delegate(NewScan x)
			{
				x.RecStatus = RecordStatus.DowloadingFiles;
			});
			chkWspSelectAll_Unchecked(null, null);
			SaveFileDialog dialog = new SaveFileDialog();
			// A single scan gets its own name as the default file name. Several scans get a
			// time-stamped name.
			if (NS.Count == 1)
			{
				dialog.Filter = "ZIP file (*.zip)|*.zip";
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				dialog.FileName = NS[0].Name;
				dialog.DefaultExt = ".zip";
			}
			else
			{
				dialog.Filter = "ZIP file (*.zip)|*.zip";
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				// "/" in a custom format is the culture's date separator and is replaced only when
				// it is "/". The ":" characters become "_". hh is 12-hour with no AM/PM, giving a
				// name shaped like GalroDor_Files_dd_MM_yyyy hh_mm_ss.
				dialog.FileName = "GalroDor_Files_" + DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss").Replace("/", "_").Replace(":", "_");
				dialog.DefaultExt = ".zip";
			}
			// Cancelling the save dialog only restores the status. The working folder created
			// above is not removed on this path.
			if (!dialog.ShowDialog().Value)
			{
				NS.ForEach(delegate(NewScan x)
				{
					x.RecStatus = RecordStatus.SaveScanSuccefully;
				});
			}
			else
			{
				Task.Run(delegate
				{
					// With one scan, its files go straight into the working folder, and
					// DownloadScanFilesAndZipIt writes to the chosen path itself.
					if (NS.Count == 1)
					{
						NS.ForEach(delegate(NewScan x)
						{
							exists = Directory.Exists(Globals.local_path + "/data/" + ProssesFolder);
							if (!exists)
							{
								Directory.CreateDirectory(Globals.local_path + "/data/" + ProssesFolder);
							}
							downloadVideo(x, Globals.local_path + "/data/" + ProssesFolder + "/" + x.Name + ".mp4", "video.mp4");
							downloadCert(x, Globals.local_path + "/data/" + ProssesFolder + "/" + x.certFileName);
							x.DownloadScanFilesAndZipIt(dialog.FileName, ProssesFolder);
						});
						NS.ForEach(delegate(NewScan x)
						{
							x.RecStatus = RecordStatus.SaveScanSuccefully;
						});
					}
					else if (NS.Count > 1)
					{
						// With several scans, each gets a subfolder named by its Name, so the ZIP
						// holds one folder per scan.
						NS.ForEach(delegate(NewScan x)
						{
							exists = Directory.Exists(Globals.local_path + "/data/" + ProssesFolder + "/" + x.Name);
							if (!exists)
							{
								Directory.CreateDirectory(Globals.local_path + "/data/" + ProssesFolder + "/" + x.Name);
							}
							downloadVideo(x, Globals.local_path + "/data/" + ProssesFolder + "/" + x.Name + "/" + x.Name + ".mp4", "video.mp4");
							downloadCert(x, Globals.local_path + "/data/" + ProssesFolder + "/" + x.Name + "/" + x.certFileName);
							x.DownloadScanFiles(ProssesFolder);
						});
						try
						{
							// CreateFromDirectory throws if the target ZIP already exists. The
							// retry deletes it first and tries once more, and a second failure
							// faults the task.
							ZipFile.CreateFromDirectory(Globals.local_path + "/data/" + ProssesFolder, Globals.local_path + "/data/" + ProssesFolder + ".zip");
						}
						catch
						{
							File.Delete(Globals.local_path + "/data/" + ProssesFolder + ".zip");
							ZipFile.CreateFromDirectory(Globals.local_path + "/data/" + ProssesFolder, Globals.local_path + "/data/" + ProssesFolder + ".zip");
						}
						if (dialog.CheckFileExists)
						{
							File.Delete(dialog.FileName);
						}
						try
						{
							// File.Copy without overwrite throws when the target exists. The retry
							// deletes the target and copies again.
							File.Copy(Globals.local_path + "/data/" + ProssesFolder + ".zip", dialog.FileName);
						}
						catch
						{
							File.Delete(dialog.FileName);
							File.Copy(Globals.local_path + "/data/" + ProssesFolder + ".zip", dialog.FileName);
						}
						NS.ForEach(delegate(NewScan x)
						{
							x.RecStatus = RecordStatus.SaveScanSuccefully;
						});
					}
					// Removes the working folder and its ZIP in both branches. This is reached
					// only when nothing above threw; a throw is handled by the continuation below.
					Directory.Delete(Globals.local_path + "/data/" + ProssesFolder, recursive: true);
					File.Delete(Globals.local_path + "/data/" + ProssesFolder + ".zip");
				}).ContinueWith(delegate(Task task)
				{
					// A failed download or zip step resets the scans, removes the working folder
					// and its ZIP, and says so.
					if (task.IsFaulted)
					{
						// The exception is logged before the cleanup. The continuation runs on the
						// UI context, so the error dialog can be created directly.
						Utils.LogInfo("MainScansTable/DownloadBtn_Click: download failed: " + task.Exception);
						NS.ForEach(delegate(NewScan x)
						{
							x.RecStatus = RecordStatus.SaveScanSuccefully;
						});
						// The folder is checked first because recursive Delete throws on a missing
						// folder. File.Delete does not throw for a missing file.
						if (Directory.Exists(Globals.local_path + "/data/" + ProssesFolder))
						{
							Directory.Delete(Globals.local_path + "/data/" + ProssesFolder, recursive: true);
						}
						File.Delete(Globals.local_path + "/data/" + ProssesFolder + ".zip");
						CreateYesNoQuestionDialog(1, "Error", "Download failed!");
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Loaded is raised on the UI thread, so Invoke runs the search right away. Any
				// exception from it is discarded.
				Dispatcher.Invoke(delegate
				{
					NewSearch(Globals.MainModel, retainCurrenView: false);
				});
			}
			catch
			{
			}
		}

		private void DgUsers_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Below 1100 pixels of actual width, the columns at indexes 3 and 4 are collapsed.
			// This assumes the grid has at least five columns.
			if (dgUsers.ActualWidth < 1100.0)
			{
				dgUsers.Columns[3].Visibility = Visibility.Collapsed;
				dgUsers.Columns[4].Visibility = Visibility.Collapsed;
			}
			else
			{
				dgUsers.Columns[3].Visibility = Visibility.Visible;
				dgUsers.Columns[4].Visibility = Visibility.Visible;
			}
		}

		private void RemoveCertButton_Click(object sender, RoutedEventArgs e)
		{
			// Both fields are set to empty strings, not to null.
			NewScan scanObj = (NewScan)((Button)sender).DataContext;
			scanObj.certFile = "";
			scanObj.certLink = "";
		}

		private Confirm CreateYesNoQuestionDialog(int type, string HeaderMsg, string message, string yesBtnMsg = "yes", string noBtnMsg = "no")
		{
			// The int is cast straight to ConfirmMessageType. Callers here pass 1 for message-only
			// dialogs and 2 for the overwrite/rename choice.
			ConfirmMessageType confirmMessageType = (ConfirmMessageType)type;
			Confirm questionDialog = new Confirm(confirmMessageType);
			questionDialog.Header = HeaderMsg;
			questionDialog.TopMessage = message;
			questionDialog.Yesbtn.Content = yesBtnMsg;
			questionDialog.Nobtn.Content = noBtnMsg;
			// ShowDialog blocks until the window closes, so the returned dialog's Value already
			// holds the user's answer.
			questionDialog.ShowDialog();
			return questionDialog;
		}

		private void contactTorbeRioToEnable()
		{
			CreateYesNoQuestionDialog(1, "Information", "To enable this feature please contact GalroDor Support.");
		}

		private string GetUnavailableCloudsString(NewScan TempNewScan, bool isScanAvailableFTP, bool isScanAvailableExternalAWS, bool isScanAvailableLocal)
		{
			// Each flag is true when the scan was saved to that place but is not found there now.
			// For example, savedFTP and savedLocal true with both checks false gives "FTP server
			// And Local computer".
			bool ftpOnlyAvailable = TempNewScan.savedFTP && !isScanAvailableFTP;
			bool awsOnlyAvailable = TempNewScan.SavedExternalAws && !isScanAvailableExternalAWS;
			bool localOnlyAvailable = TempNewScan.savedLocal && !isScanAvailableLocal;
			if (ftpOnlyAvailable)
			{
				return "FTP server" + (awsOnlyAvailable ? (" And AWS server" + (localOnlyAvailable ? " And Local computer" : "")) : (localOnlyAvailable ? " And Local computer" : ""));
			}
			if (awsOnlyAvailable)
			{
				return "AWS server" + (localOnlyAvailable ? " And Local computer" : "");
			}
			if (localOnlyAvailable)
			{
				return "Local computer";
			}
			return "";
		}

		private string GetAvailableCloudsString(NewScan TempNewScan, bool isScanAvailableFTP, bool isScanAvailableExternalAWS, bool isScanAvailableLocal)
		{
			// Each flag is true only when the scan is both saved to and found at that place. The
			// names are joined in the same FTP, AWS, Local order as the method above, and nothing
			// matching gives an empty string.
			bool ftpOnlyAvailable = TempNewScan.savedFTP & isScanAvailableFTP;
			bool awsOnlyAvailable = TempNewScan.SavedExternalAws & isScanAvailableExternalAWS;
			bool localOnlyAvailable = TempNewScan.savedLocal & isScanAvailableLocal;
			if (ftpOnlyAvailable)
			{
				return "FTP server" + (awsOnlyAvailable ? (" And AWS server" + (localOnlyAvailable ? " And Local computer" : "")) : (localOnlyAvailable ? " And Local computer" : ""));
			}
			if (awsOnlyAvailable)
			{
				return "AWS server" + (localOnlyAvailable ? " And Local computer" : "");
			}
			if (localOnlyAvailable)
			{
				return "Local computer";
			}
			return "";
		}

		private bool ScanExistAlreadyMessageDialog()
		{
			// Returns the dialog's Value after it closes. The Yes-position button carries the
			// Overwrite label and the No-position button carries Rename.
			return CreateYesNoQuestionDialog(2, "Duplicated scan name", "There is already a scan with that name." + Environment.NewLine + "Would you like to overwrite it with this scan or" + Environment.NewLine + "Would you like to rename this scan?", "Overwrite", "Rename").Value;
		}

		private bool IsScanDirectoryAvailableLocal(string scanName)
		{
			// Checks for a scan's folder under local_path\data\scans, with the name passed through
			// FixChars first.
			return Directory.Exists(Globals.local_path + "\\data\\scans\\" + FixChars(scanName));
		}
	}
}
