/*
 * Shows scans in the dgUsers grid with category filter buttons, per-row and select-all checkboxes,
 * expandable row details and a delete menu. The constructor loads the scans (from NewScansDB when
 * none are passed), keeps references to toolbar buttons and popups in public and static fields,
 * and fills the counters. The filter handlers point dgUsers.ItemsSource at a NewScansDB query or
 * back to the full scans list, then sort by column 11 descending. Checkbox handlers mark
 * NewScan.IsSelected and update Selected before calling buttonsStatus. buttonsStatus rebuilds the
 * grid's context menu and enables toolbar buttons from that count, so Selected must be current
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CyreRel;
using ScansTable.Views;
using System.Threading.Tasks;


namespace ScansTable
{
    public partial class MainScansTable : UserControl, INotifyPropertyChanged
    {
        #region Auto Update
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns and raises PropertyChanged only when object.Equals reports a difference, and
        /// returns whether it did. For example, setting 5 over 5 returns false and raises nothing.
        /// The name defaults to the calling property through CallerMemberName.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (object.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        /// <summary>
        /// The name defaults to the caller's member name. With no subscribers the null-conditional
        /// call does nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
        private Button bt;
        /// <summary>
        /// Handles set from XAML elements (Rapnet, pair, Exel, Mail, video, UpdateRapnet,
        /// DeleteRapnet, Download) point at the visible controls. The others get fresh Button
        /// objects in the constructor and are not in this control's visual tree.
        /// </summary>
        public Button RapnetBtn;
        public Button BulkDeleteBtn;
        public Button DeleteBtn;
        public Button PairBtn;
        public Button ExelBtn;
        public Button MailBtn;
        public Button VideoBtn;
        public Button UpdateRapnetBtn;
        public Button DeleteRapnetBtn;
        public Button DownloadBtn;
        public Button SaveScanBtn;
        public Button cancelScanBtn;
        public Button VideoDownload;
        public Button VideoCreate;
        public Button AddToUserBtn;
        /// <summary>
        /// Static, so each new MainScansTable replaces it, and its Click is wired to the newest
        /// instance's ResetClick.
        /// </summary>
        public static Button AllBtn;
        public ScansDB NewDB;
        /// <summary>
        /// Static, and set to the MainGrid of the most recently constructed instance.
        /// </summary>
        public static Grid MainGV;
        /// <summary>
        /// Read after the cancel-editing confirmation closes: only true lets the collapse go ahead.
        /// It is set back to false once used.
        /// </summary>
        public bool cancelScanedit = false;
        private DispatcherTimer _searchTimer;

        /// <summary>
        /// These wrappers go through GetValue/SetValue, so bindings are notified by the dependency
        /// property system rather than by PropertyChanged.
        /// </summary>
        public List<NewScan> scans
        {
            get { return (List<NewScan>)GetValue(scansProperty); }
            set { SetValue(scansProperty, value); }
        }

        public string TotalCount
        {
            get { return (string)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        public string SortedCount
        {
            get { return (string)GetValue(SortedCountProperty); }
            set { SetValue(SortedCountProperty, value); }
        }

        public string What
        {
            get { return (string)GetValue(WhatProperty); }
            set { SetValue(WhatProperty, value); }
        }

        /// <summary>
        /// Number of marked scans as the handlers count it. buttonsStatus reads it to choose which
        /// toolbar buttons are enabled.
        /// </summary>
        public int Selected
        {
            get { return (int)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        public List<NewScan> subscans = new List<NewScan>();
        private string type = "ALL";
        private readonly Func<string, string> FixChars = Utils.FixSpecialChars;

        /// <summary>
        /// A null _scans loads every scan through NewScansDB.GetScans(). ShowBottomBar only
        /// switches BottomBar between Visible and Collapsed.
        /// </summary>
        public MainScansTable(List<NewScan> _scans = null, bool ShowBottomBar = true)
        {
            InitializeComponent();
            bt = B5;
            AllBtn = new Button();
            VideoDownload = new Button();
            VideoCreate = new Button();
            if (_scans == null)
                scans = NewScansDB.GetScans();
            else
                scans = _scans;
            SaveScanBtn = new Button();
            AddToUserBtn = new Button();
            cancelScanBtn = new Button();

            RapnetBtn = Rapnet;
            DeleteBtn = new Button();
            BulkDeleteBtn = new Button();
            PairBtn = pair;
            ExelBtn = Exel;
            MailBtn = Mail;
            VideoBtn = video;
            UpdateRapnetBtn = UpdateRapnet;
            DeleteRapnetBtn = DeleteRapnet;
            DownloadBtn = Download;
            // The single-argument TimeSpan constructor takes 100 ns ticks, so this interval is 350
            // ticks, or 35 microseconds.
            _searchTimer = new DispatcherTimer { Interval = new TimeSpan(350) };
            _searchTimer.Tick += OnSearchTimerTick;
            RapnetPopup = MailPopUp;
            B2cPopup = b2cPopUp;
            MainGV = MainGrid;
            OnPropertyChanged(SortedCount);
            // SortedCount counts the grid's current items, while TotalCount counts the whole scans
            // list.
            SortedCount = dgUsers.Items.Count.ToString();
            TotalCount = scans.Count.ToString();
            // Every scan starts with dockOpen false; btnExpandCollapse_Click_1 later sets it as
            // rows open and close.
            scans.ForEach(x => { x.dockOpen = false; });
            OnPropertyChanged(TotalCount);
            OnPropertyChanged(What);
            AllBtn.Click += new RoutedEventHandler(ResetClick);
            if (ShowBottomBar)
            {
                BottomBar.Visibility = Visibility.Visible;
            }
            else
            {
                BottomBar.Visibility = Visibility.Collapsed;
            }
        }
        private DataGridRow TempDgrSelectedRowObj;
        public Popup RapnetPopup;
        /// <summary>
        /// Static, like MainGV, so it holds the popup of the latest instance.
        /// </summary>
        public static Popup B2cPopup;

        private void SortHandler(object sender, DataGridSortingEventArgs e)
        {
            // For a list source, GetDefaultView returns a ListCollectionView, which this cast
            // relies on.
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(dgUsers.ItemsSource);

            // if in edit mode, need to save (CommitEdit) or cancel changes (CancelEdit) first
            if (view.IsEditingItem)
                view.CommitEdit();

            // WPF throws if sort descriptions change during an edit or add-new transaction, so
            // both are closed before the grid applies its sort.
            if (view.IsAddingNew)
                view.CommitNew();
        }
        public DataGrid DG;

        /// <summary>
        /// Commits a pending new item and reloads data through NewScansDB.LoadData. It then resets
        /// the grid to scans with Populate(true) and refreshes the view. Disposing a fresh
        /// DeferRefresh handle at once ends the deferral, which triggers another refresh.
        /// </summary>
        public void doEdit()
        {
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(dgUsers.ItemsSource);
            view.CommitNew();
            NewScansDB.LoadData();
            Populate(true);
            view.Refresh();
            view.DeferRefresh().Dispose();
        }



        /// <summary>
        /// Commits the current edit, not a pending new item, then refreshes the view twice in the
        /// same way as doEdit.
        /// </summary>
        public void doNew()
        {
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(dgUsers.ItemsSource);
            view.CommitEdit();
            view.Refresh();
            view.DeferRefresh().Dispose();
        }
        /// <summary>
        /// Restores the full list, then calls B_Click with B5, whose name falls to the default case
        /// and so highlights it. It then clears the mark on every displayed scan. Selected is set
        /// to 0 after B_Click's own recount, so buttonsStatus(false) removes the context menu and
        /// disables the selection buttons.
        /// </summary>
        public void ResetClick(object sender, RoutedEventArgs e)
        {
            Populate(true);
            B_Click(B5, null);
            chkWspSelectAll.IsChecked = false;

            foreach (NewScan scan in dgUsers.Items)
            {
                scan.IsSelected = false;
            }
            Selected = 0;
            buttonsStatus(false);
        }
        /// <summary>
        /// With reset, the grid source goes back to scans. Both counters then take the displayed
        /// count, so afterwards TotalCount equals SortedCount. The sort is applied only when there
        /// are rows.
        /// </summary>
        public void Populate(bool reset = false)
        {
            if (reset)
            {
                dgUsers.ItemsSource = scans;
            }
            SortedCount = dgUsers.Items.Count.ToString();
            TotalCount = dgUsers.Items.Count.ToString();
            if (dgUsers.Items.Count > 0)
            {
                // Column 11 is picked by position in the grid's column list, so reordering columns
                // changes the default sort key. Col.SortDirection only draws the header arrow; the
                // SortDescription does the sorting.
                DataGridColumn Col = dgUsers.Columns[11];
                dgUsers.Items.SortDescriptions.Clear();
                dgUsers.Items.SortDescriptions.Add(new SortDescription(Col.SortMemberPath, ListSortDirection.Descending));
                Col.SortDirection = ListSortDirection.Descending;
                chkWspSelectAll.IsChecked = false;

                dgUsers.Items.Refresh();
            }
        }

        /// <summary>
        /// Clears the individual-uncheck flag so that a later select-all uncheck clears rows again.
        /// The items are copied on the UI thread because the grid's ItemCollection belongs to its
        /// dispatcher, and the marking then runs on a pool thread. Imported and LoadError rows are
        /// skipped unless Globals.IsAdmin. For example, 10 rows with 2 Imported give 8 marks for a
        /// non-admin.
        /// </summary>
        private async void chkWspSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            individualChkBxUnCheckedFlag = false;
            var items = dgUsers.Items.Cast<NewScan>().ToList();
            await Task.Run(() =>
            {
                foreach (NewScan scan in items)
                {
                    if ((scan.RecStatus != RecordStatus.Imported && scan.RecStatus != RecordStatus.LoadError) || Globals.IsAdmin)
                    {
                        scan.IsSelected = true;
                    }
                }
            });

            // After the await, this runs back on the UI thread. It counts over the full scans
            // list, not only the filtered rows. Buttons are enabled with true even when nothing
            // could be marked.
            Selected = scans.Where(x => x.IsSelected).ToList().Count;
            buttonsStatus(true);
        }

        /// <summary>
        /// While the flag is set, this returns early and rows stay marked. chkWspSelect_Unchecked
        /// sets the flag, and only chkWspSelectAll_Checked clears it.
        /// </summary>
        private void chkWspSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (individualChkBxUnCheckedFlag)
            {
                return;
            }
            foreach (NewScan scan in dgUsers.Items)
            {
                scan.IsSelected = false;
            }
            Selected = 0;
            buttonsStatus(false);
        }

        /// <summary>
        /// ContainerFromElement walks up from the clicked checkbox to its row. If no row is found,
        /// only the count and buttons update.
        /// </summary>
        private void chkWspSelect_Checked(object sender, RoutedEventArgs e)
        {
            DataGridRow ListBoxItemObj = dgUsers.ContainerFromElement(e.OriginalSource as DependencyObject) as DataGridRow;
            if (ListBoxItemObj != null)
            {
                ListBoxItemObj.IsSelected = true;
                ((NewScan)ListBoxItemObj.Item).IsSelected = true;
            }
            // Counted after the row's scan is marked, as select-all does.
            Selected = NewScansDB.GetScans(allSeg: true).Count;
            buttonsStatus(Selected > 0);
        }

        /// <summary>
        /// With status true, the context menu is built from scratch on each call; with false, it is
        /// removed.
        /// </summary>
        private void buttonsStatus(bool status)
        {
            #region context menu

            if (status)
            {
                dgUsers.ContextMenu = new ContextMenu();

                // The contact items appear only when the extendScan feature is on.
                if (Globals.DiacamAPI.GetFeatures(Features.extendScan, false))
                {
                    bool FLAG = false;
                    MenuItem emailBtnAll = new MenuItem { Header = "Add Scans to Contact " };

                    // The selection is queried again at click time, not when the menu was built.
                    emailBtnAll.Click += delegate (object senderObject, RoutedEventArgs eventArgs)
                    {
                        //get all
                        List<NewScan> scanList = NewScansDB.GetScans(allSeg: true).ToList();
                        chkWspSelectAll.IsChecked = false;
                        Globals.MainModel.CenterApp = new Views.ManageEmailsView(scanList);
                        Globals.MainModel.extMyScansExtend = false;
                        Globals.MainModel.extMyScansEnabled = false;
                    };

                    dgUsers.ContextMenu.Items.Add(emailBtnAll);

                    //The email for ope scan
                    if (Selected == 1)
                    {
                        // NS is captured when the menu is built. The details item is added only if
                        // its first scan already has a non-empty Owner.
                        List<NewScan> NS = NewScansDB.GetScans(allSeg: true).ToList();
                        MenuItem viewContactBtn = new MenuItem { Header = "Show Contact Details " };
                        if (!string.IsNullOrEmpty(NS[0].Owner))
                        {
                            FLAG = true;
                            viewContactBtn.Click += delegate (object senderObject, RoutedEventArgs eventArgs)
                            {
                                // The owner text "NULL" counts as no owner. Since the item is only
                                // added for non-empty owners, the No Scan Owner dialog is mainly
                                // reached through that value.
                                if (!string.IsNullOrEmpty(NS[0].Owner) && NS[0].Owner.CompareTo("NULL") != 0)
                                {
                                    var data = Globals.DiacamAPI.GetOwnerDetails(NS[0].Owner);
                                    // A null lookup shows nothing. First name, last name and phone
                                    // fall back to empty text; company_name and email are used as
                                    // returned.
                                    if (data != null)
                                    {
                                        var showData = new Confirm(ConfirmMessageType.OkButton);
                                        showData.Header = "Scan Owner";
                                        showData.MessageSize = 12;
                                        showData.TopMessage = data["company_name"] + Environment.NewLine +
                                            (string.IsNullOrEmpty(data["first_name"]) ? "" : data["first_name"]) + " " + (string.IsNullOrEmpty(data["last_name"]) ? "" : data["last_name"]) + Environment.NewLine +
                                            data["email"] + Environment.NewLine + (string.IsNullOrEmpty(data["phone"]) ? "" : data["phone"]);

                                        showData.ShowDialog();
                                    }
                                }
                                else
                                {
                                    new Confirm(ConfirmMessageType.OkButton)
                                    {
                                        Header = "Scan Owner",
                                        MessageSize = 12,
                                        TopMessage = "No Scan Owner"
                                    }.ShowDialog();
                                }
                            };
                        }

                        if (FLAG)
                        {
                            dgUsers.ContextMenu.Items.Add(viewContactBtn);
                        }
                    }
                }
                // Reupload needs both external_ftp and cloud_storage. Its window opens non-modally
                // with the selection read at click time.
                if (Globals.settings.external_ftp && Globals.settings.cloud_storage)
                {
                    MenuItem ReuploadScanBtn = new MenuItem { Header = "Reupload Scan to FTP Cloud " };
                    ReuploadScanBtn.Click += delegate (object senderObject, RoutedEventArgs eventArgs)
                    {
                        List<NewScan> NS = NewScansDB.GetScans(allSeg: true).ToList();
                        chkWspSelectAll.IsChecked = false;
                        var reupload = new BackWorkWindow(NS);
                        reupload.Show();
                    };

                    dgUsers.ContextMenu.Items.Add(ReuploadScanBtn);
                }

                // Drops a menu with no items so right-click does not open an empty menu.
                if (dgUsers.ContextMenu.Items.Count == 0)
                {
                    dgUsers.ContextMenu = null;
                }
            }
            else
            {
                dgUsers.ContextMenu = null;
            }
            #endregion
            // The chained assignment gives all six buttons the same IsEnabled value, status.
            Mail.IsEnabled = Exel.IsEnabled = Whatsapp.IsEnabled = video.IsEnabled = Qr.IsEnabled = Download.IsEnabled = status;

            // pair needs exactly two selected scans, Rapnet needs at least one plus RapnetChecked,
            // and FB needs exactly one. For example, Selected 2 enables pair, disables FB, and
            // enables Rapnet only when RapnetChecked is on.
            if (Selected == 2)
                pair.IsEnabled = true;
            else
                pair.IsEnabled = false;

            if (Selected >= 1 && Globals.settings.RapnetChecked)
                Rapnet.IsEnabled = true;
            else
                Rapnet.IsEnabled = false;


            if (Selected == 1)
                FB.IsEnabled = true;
            else
                FB.IsEnabled = false;

            // delete stays enabled in every case. Its own menu disables the delete-selected entry
            // when nothing is selected.
            delete.IsEnabled = true;
        }

        /// <summary>
        /// Static, so the flag is shared by every MainScansTable instance.
        /// </summary>
        private static bool individualChkBxUnCheckedFlag { get; set; } = false;

        /// <summary>
        /// Sets the flag after the recount, so a following select-all Unchecked event leaves the
        /// other rows marked.
        /// </summary>
        private void chkWspSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            DataGridRow ListBoxItemObj = dgUsers.ContainerFromElement(e.OriginalSource as DependencyObject) as DataGridRow;
            if (ListBoxItemObj != null)
            {
                ListBoxItemObj.IsSelected = false;
                ((NewScan)ListBoxItemObj.Item).IsSelected = false;
            }
            Selected = NewScansDB.GetScans(allSeg: true).Count;
            buttonsStatus(Selected > 0);
            individualChkBxUnCheckedFlag = true;
        }

        /// <summary>
        /// Holds the most recent delete menu; Delete_Click replaces it on each click.
        /// </summary>
        public ContextMenu m = new ContextMenu();

        /// <summary>
        /// Filters the same way as B_Click but without resizing buttons or recounting Selected. B1
        /// and B2 query the singular type names while showing plural labels, and B3 and B4 pass
        /// What itself. Any other button name shows all scans. TotalCount is left unchanged.
        /// </summary>
        public void BT_Click(object sender, RoutedEventArgs e)
        {
            string senderName = ((Button)sender).Name.ToString();
            switch (senderName)
            {
                case "B1":
                    Type.Text = What = "Diamonds";
                    dgUsers.ItemsSource = NewScansDB.GetScans("Diamond");
                    break;
                case "B2":
                    Type.Text = What = "Gem Stones";
                    dgUsers.ItemsSource = NewScansDB.GetScans("Gem Stone");
                    break;
                case "B3":
                    Type.Text = What = "Rough";
                    dgUsers.ItemsSource = NewScansDB.GetScans(What);
                    break;
                case "B4":
                    Type.Text = What = "Jewelry";
                    dgUsers.ItemsSource = NewScansDB.GetScans(What);
                    break;
                default:
                    Type.Text = "All";
                    What = "Items";
                    dgUsers.ItemsSource = scans;
                    break;
            }
            SortedCount = dgUsers.Items.Count.ToString();
            if (dgUsers.Items.Count > 0)
            {
                DataGridColumn Col = dgUsers.Columns[11];
                dgUsers.Items.SortDescriptions.Clear();
                dgUsers.Items.SortDescriptions.Add(new SortDescription(Col.SortMemberPath, ListSortDirection.Descending));
                Col.SortDirection = ListSortDirection.Descending;
                dgUsers.Items.Refresh();
            }

        }

        /// <summary>
        /// Resets all five filter buttons first, then filters as BT_Click does. The clicked button
        /// is enlarged to height 55 with no bottom margin, against 50 and 10 for the rest. The
        /// sender must be a Button, since it is cast directly.
        /// </summary>
        public void B_Click(object sender, RoutedEventArgs e)
        {
            resetButtons();
            string senderName = ((Button)sender).Name.ToString();
            switch (senderName)
            {
                case "B1":
                    Type.Text = What = "Diamonds";
                    dgUsers.ItemsSource = NewScansDB.GetScans("Diamond");
                    break;
                case "B2":
                    Type.Text = What = "Gem Stones";
                    dgUsers.ItemsSource = NewScansDB.GetScans("Gem Stone");
                    break;
                case "B3":
                    Type.Text = What = "Rough";
                    dgUsers.ItemsSource = NewScansDB.GetScans(What);
                    break;
                case "B4":
                    Type.Text = What = "Jewelry";
                    dgUsers.ItemsSource = NewScansDB.GetScans(What);
                    break;
                default:
                    Type.Text = "All";
                    What = "Items";
                    dgUsers.ItemsSource = scans;
                    break;
            }

            ((Button)sender).Margin = new Thickness(0, 0, 10, 0);
            ((Button)sender).Height = 55;
            ((Button)sender).UpdateLayout();
            // SortedCount follows the filtered rows, while TotalCount keeps its previous value.
            SortedCount = dgUsers.Items.Count.ToString();
            if (dgUsers.Items.Count > 0)
            {
                DataGridColumn Col = dgUsers.Columns[11];
                dgUsers.Items.SortDescriptions.Clear();
                dgUsers.Items.SortDescriptions.Add(new SortDescription(Col.SortMemberPath, ListSortDirection.Descending));
                Col.SortDirection = ListSortDirection.Descending;
                dgUsers.Items.Refresh();
            }
        }

        /// <summary>
        /// Restores the default size of every filter button and recomputes Selected. It does not
        /// call buttonsStatus, so button states keep their last values.
        /// </summary>
        private void resetButtons()
        {
            B1.Height = 50;
            B1.Margin = new Thickness(0, 0, 10, 10);

            B2.Height = 50;
            B2.Margin = new Thickness(0, 0, 10, 10);

            B3.Height = 50;
            B3.Margin = new Thickness(0, 0, 10, 10);

            B4.Height = 50;
            B4.Margin = new Thickness(0, 0, 10, 10);

            B5.Height = 50;
            B5.Margin = new Thickness(0, 0, 10, 10);

            Selected = NewScansDB.GetScans(allSeg: true).ToList().Count;
        }

        private void DgUsers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    var dataGrid = sender as DataGrid;
                    if (dataGrid != null && dataGrid.SelectedItems != null)
                    {
                        var count = dataGrid.SelectedItems.Count;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Toggles the row's details. A collapsed row opens; an open row without changes closes. An
        /// open row with changes first asks to discard edits, then restores the scan from
        /// NewScansDB and rebuilds the details.
        /// </summary>
        private void btnExpandCollapse_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var mm = (NewScan)((Button)sender).DataContext;
                Button b = (Button)sender;
                if (b != null)
                {
                    DataGridRow dgr =
                        DataGridRow.GetRowContainingElement(b);
                    if (dgr != null)
                    {
                        // Opening swaps the template's imgLineItemAdd image to the down arrow and
                        // records dockOpen.
                        if (dgr.DetailsVisibility == Visibility.Collapsed)
                        {

                            ((System.Windows.Controls.Image)b.Template.FindName("imgLineItemAdd", b)).Source =
                                new BitmapImage(new Uri("pack://application:,,,/ScansTable;component/Images/arrow_down.png", UriKind.RelativeOrAbsolute));
                            mm.dockOpen = true;
                            dgr.DetailsVisibility = Visibility.Visible;
                        }
                        else
                        {
                            // An unchanged open row just collapses with the right arrow.
                            if (!mm.Changed)
                            {
                                ((System.Windows.Controls.Image)b.Template.FindName("imgLineItemAdd", b)).Source =
                                new BitmapImage(new Uri("pack://application:,,,/ScansTable;component/Images/arrow_right.png", UriKind.RelativeOrAbsolute));
                                mm.dockOpen = false;
                                dgr.DetailsVisibility = Visibility.Collapsed;
                            }
                            else
                            {

                                if (scans.Where(x => x.Changed).ToList().Count > 0)
                                {
                                    if (scans.Where(x => x.Changed).ToList().Count > 0)
                                    {
                                        // cancelYes_Click is attached to Yes. ShowDialog blocks,
                                        // and the collapse proceeds only if cancelScanedit is true
                                        // once it returns.
                                        var areYouSure = new Confirm(ConfirmMessageType.YesNoButtons);
                                        areYouSure.Header = "Attention";
                                        areYouSure.TopMessage = "You are about to cancel editing. \r\n Are you sure you would like to cancel?";
                                        areYouSure.btnYes.Click += cancelYes_Click;
                                        areYouSure.ShowDialog();
                                        if (!cancelScanedit)
                                            return;
                                        // Clears Changed and dockOpen on every scan, not just this
                                        // row, then resets the flag so the next prompt starts from
                                        // false.
                                        scans.ForEach(x => { x.Changed = false; x.dockOpen = false; });
                                        cancelScanedit = false;
                                    }
                                }
                                // Restores this row's scan by ScanNumber before the details are
                                // hidden.
                                NewScansDB.RestoreScan(mm.ScanNumber);
                                ((System.Windows.Controls.Image)b.Template.FindName("imgLineItemAdd", b)).Source = new BitmapImage(new Uri("pack://application:,,,/ScansTable;component/Images/arrow_right.png", UriKind.RelativeOrAbsolute));
                                dgr = TempDgrSelectedRowObj;
                                mm.dockOpen = false;
                                dgr.DetailsVisibility = Visibility.Collapsed;
                                if (dgr != null)
                                {
                                    // Invalidating size and layout makes the row re-measure so its
                                    // height shrinks after the details collapse.
                                    dgr.InvalidateProperty(FrameworkElement.HeightProperty);
                                    dgr.InvalidateProperty(FrameworkElement.ActualHeightProperty);
                                    dgr.InvalidateVisual();
                                    dgr.InvalidateMeasure();
                                    dgr.InvalidateArrange();
                                    dgr.UpdateLayout();
                                    // Setting DetailsTemplate to null and back makes the row
                                    // discard its details content and regenerate it.
                                    DataTemplate detailsTemplate = dgr.DetailsTemplate;
                                    dgr.DetailsTemplate = null;
                                    dgr.DetailsTemplate = detailsTemplate;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception x) { }
        }

        private void DgUsers_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Builds a new menu on each click with two entries, delete selected and bulk deletion. The
        /// menu is opened directly through IsOpen, and StaysOpen keeps it open until it is closed.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            m = new ContextMenu();
            m.StaysOpen = true;
            MenuItem removeMarked = new MenuItem();
            MenuItem getInputBtn = new MenuItem();
            removeMarked.Click += delegate (object senderObject, RoutedEventArgs eventArgs) { DeleteScans_Click(); };
            removeMarked.Header = "Delete Selected Scans";

            getInputBtn.Click += delegate (object senderObject, RoutedEventArgs eventArgs) { BulkDeleteBtn_Click(); };
            getInputBtn.Header = "Bulk Deletion";
            // Delete Selected Scans is enabled only when GetScans(allSeg: true) returns at least
            // one scan. Bulk Deletion is always available.
            if(NewScansDB.GetScans(allSeg: true).ToList().Count > 0)
            {
                removeMarked.IsEnabled = true;
            }else
            {
                removeMarked.IsEnabled = false;
            }
            m.Items.Add(removeMarked);
            m.Items.Add(getInputBtn);
            m.IsOpen = true;
        }
    }
}
