/*
 * Main window of a helper that reads an XML install list, keeps the groups that match the OS
 * architecture, and shows a download or install button for each file in the chosen group. Load
 * creates the download folder, calls Deserialize to fetch or reuse a local copy of the list, and
 * fills ApplicableGroups, the window's DataContext; choosing a group builds _neededFiles and the
 * button grid. A button click downloads the file into a _PART temp file with one WebClient at a
 * time, copies it to its final name when the download completes, and runs it unless download-only
 * is checked. Install All runs on a background task and presses each button in turn, waiting on an
 * AutoResetEvent that the completion and failure paths set while _wait is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using System.Xml.Serialization;
using System.Net;
using System.ComponentModel;
using DalsaLio;
using System.Threading.Tasks;
using System.Threading;
using System.Reflection;
using System.Diagnostics;

using Microsoft.Win32;

namespace DalvaTia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MainStyledWindow
    {
        /// <summary>
        /// Subfolder of the program's folder where installers are downloaded and later looked up by
        /// file name.
        /// </summary>
        const string DownloadFolderName = "DalretraNeededApplications";

        /// <summary>
        /// Distinct groups for this machine's architecture; it is the window's DataContext and is
        /// filled after the list is read.
        /// </summary>
        public List<Group> ApplicableGroups = new List<Group>();
        /// <summary>
        /// Files in the currently selected group; null until the first selection, which Install All
        /// checks before doing anything.
        /// </summary>
        private List<InstallFile> _neededFiles;
        /// <summary>
        /// Entries read from the install list by Deserialize; stays the initial empty list if
        /// reading fails.
        /// </summary>
        List<InstallFile> _xmlFileData = new List<InstallFile>();

        // Work directory is the folder the helper app is run from.
        private string _TempFolderLoc = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// Target file name of the active download; the completion handler turns it into a full
        /// path in the download folder.
        /// </summary>
        private string _currentFileDownloading = "";
        /// <summary>
        /// Temp path the active download writes to; deleted on cancel or after it is copied to the
        /// final name.
        /// </summary>
        private string _currentFileDownloading_PART = "";

        /// <summary>
        /// Client of the latest download, kept so Cancel can call CancelAsync on it.
        /// </summary>
        private WebClient _webC;

        /// <summary>
        /// True while an async download is in flight; DownloadFile refuses a second one until the
        /// completion handler or Cancel clears it.
        /// </summary>
        private bool _downloadStatus = false;
        /// <summary>
        /// Set once Deserialize has parsed the list; Install All calls Load again while it is
        /// false.
        /// </summary>
        private bool _loadedList = false;
        /// <summary>
        /// Path of the local copy of the install list; Refresh deletes it so the next start
        /// downloads it again.
        /// </summary>
        public string localguide;
        string _folderLocation;
        /// <summary>
        /// Address the install list is downloaded from when no local copy exists.
        /// </summary>
        public string guidelink = "https://files.example/InstallListV3.xml";



        public MainWindow()
        {
            InitializeComponent();
            // Load runs from the constructor, after InitializeComponent has created the controls
            // it uses.
            Load();
        }
        /// <summary>
        /// Loads default settings.
        /// </summary>
        private void Load()
        {
            try
            {
                // The folder is created up front so downloads can write into it; Button_Click
                // creates it again if it was removed.
                _folderLocation = Path.Combine(_TempFolderLoc, DownloadFolderName);
                if (!Directory.Exists(_folderLocation))
                    Directory.CreateDirectory(_folderLocation);

                // DataContext points at the same List instance that is filled below.
                this.DataContext = ApplicableGroups;

                Deserialize();

                List<Group> list;

                // Only groups whose SystemArch matches the OS bitness are offered; on an x64 OS a
                // group tagged x86 is skipped even if its Type matches.
                if (Is64BitOperatingSystem())
                {
                    list = FindGroupsByArch(SystemArch.x64);
                }
                else
                {
                    list = FindGroupsByArch(SystemArch.x86);
                }
                foreach (Group group in list)
                {
                    ApplicableGroups.Add(group);
                }

                // Selecting the first group raises SelectionChanged, which builds the button grid
                // for it.
                cboApplicationType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Finds all Gropus in a list of <see cref="InstallFile"/> that has the specific <see cref="SystemArch"/>
        /// </summary>
        /// <param name="arch"></param>
        /// <returns></returns>
        private List<Group> FindGroupsByArch(SystemArch arch)
        {
            // These all need to be unique so dictionary is faster.
            Dictionary<string, Group> groups = new Dictionary<string, Group>();
            // Keeps the first Group seen for each Type; two files both tagged with Type A for x64
            // yield one entry, the one from the earlier file.
            foreach (InstallFile item in _xmlFileData)
            {
                foreach (Group group in item.Groups)
                {
                    if (group.SystemArch == arch)
                    {
                        if (!groups.ContainsKey(group.Type))
                        {
                            groups.Add(group.Type, group);
                        }
                    }
                }
            }
            return groups.Values.ToList();
        }

        private void RefreshClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Deleting the cached list makes the restarted process download it again in
                // Deserialize; this instance then shuts down.
                if (File.Exists(localguide)) File.Delete(localguide);
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location);
                Application.Current.Shutdown();
            }
            catch (Exception)
            {

                return;
            }
        }

        /// <summary>
        /// Gets the serialized list of InstallFile objects from the XML file online.
        /// </summary>
        private void Deserialize()
        {
            try
            {
               
                // The list is fetched only when no local copy exists, so later runs reuse the
                // cached file until Refresh deletes it.
                localguide = System.IO.Path.Combine(_TempFolderLoc, "DalretraInstallListV3.xml");
                if (!File.Exists(localguide))
                {
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(guidelink, localguide);
                    }
                }
                XmlSerializer deserializer = new XmlSerializer(typeof(FileList));

                using (TextReader reader = new StreamReader(localguide))
                {
                    FileList temp = (FileList)deserializer.Deserialize(reader);
                    _xmlFileData = temp.ListFiles;
                }

                // Reached only when both the download and the parse succeed.
                _loadedList = true;
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Determines if the OS is 64-bit - the groups shown are chosen by the OS architecture.
        /// </summary>
        /// <returns></returns>
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }
        /// <summary>
        /// Called when a new item from the combobox is selected, this changes the application type and reads the xml file.
        /// </summary>
        private void cboApplicationType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                _neededFiles = new List<InstallFile>();
                // Files are matched by Group Type alone, not by SystemArch, so a file listed for
                // this type under either architecture is included.
                string selection = ((Group)cboApplicationType.SelectedValue).Type;
                bool showText = false;
                for (int i = 0; i < _xmlFileData.Count; i++)
                {
                    for (int j = 0; j < _xmlFileData[i].Groups.Count; j++)
                    {
                        if (_xmlFileData[i].Groups[j].Type == selection)
                        {
                            // If any matched file belongs to the Prerequisites file group, the
                            // prerequisite note is made visible.
                            if (_xmlFileData[i].FileGroup == "Prerequisites")
                                showText = true;

                            // FileName is the last path segment of Uri, so a Uri ending in
                            // /tools/setup.exe gives setup.exe; downloads are saved and looked up
                            // under this name.
                            _xmlFileData[i].FileName = Path.GetFileName(_xmlFileData[i].Uri);
                            _neededFiles.Add(_xmlFileData[i]);
                        }
                    }
                }
                if (showText)
                    _prereqmessage.Visibility = Visibility.Visible;
                else
                    _prereqmessage.Visibility = Visibility.Collapsed;

                GenerateButtons_CheckBoxes();
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// After loading file list, this generates buttons for each of the installers and checkboxes to see if they have been installed.
        /// </summary>
        private void GenerateButtons_CheckBoxes()
        {
            try
            {
                buttonsStackPanel.Children.Clear();
                _NonCollapseItems.Children.Clear();
                Grid grid;
                // Files are split into two dictionaries keyed by FileGroup: ShowUncollapsed files
                // go to the always-visible panel, the rest to buttonsStackPanel.
                Dictionary<string, List<InstallFile>> groups = new Dictionary<string, List<InstallFile>>();
                Dictionary<string, List<InstallFile>> ShowGroups = new Dictionary<string, List<InstallFile>>();
                int rows = 0, showrows = 0;
                foreach (InstallFile file in _neededFiles)
                {
                    Dictionary<string, List<InstallFile>> dict = groups;
                    if (file.ShowUncollapsed)
                        dict = ShowGroups;

                    // Files without a FileGroup are filed under Other; this writes back to the
                    // shared InstallFile.
                    if (string.IsNullOrEmpty(file.FileGroup)) file.FileGroup = "Other";

                    if (dict.ContainsKey(file.FileGroup))
                        dict[file.FileGroup].Add(file);
                    else
                    {
                        // A new group costs one extra row for its header on top of one row per
                        // file, so group A with two files and group B with one need 2 + 3 = 5
                        // rows, which matches how populateGrid advances its row counter.
                        dict.Add(file.FileGroup, new List<InstallFile>() { file });

                        if (file.ShowUncollapsed)
                            showrows++;
                        else
                            rows++;
                    }

                    if (file.ShowUncollapsed)
                        showrows++;
                    else
                        rows++;
                }

                grid = populateGrid(groups, rows);

                buttonsStackPanel.Children.Add(grid);

                Grid grid2 = populateGrid(ShowGroups, showrows);

                _NonCollapseItems.Children.Add(grid2);
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }


        /// <summary>
        /// Builds a two-column grid with a header row for each group followed by one row per file,
        /// holding the button in the star column and a hidden checkbox in the auto column. rows
        /// must cover every header and file row, because row indexes past the defined rows fall
        /// into the last row.
        /// </summary>
        private Grid populateGrid(Dictionary<string, List<InstallFile>> groups, int rows)
        {

            Grid grid = new Grid();
            //Create my 2 columns
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });


            for (int i = 0; i < rows; i++) grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            int counter = 0;
            foreach (var file in groups)
            {
                var gtb = new TextBlock() { Text = file.Key };
                gtb.Margin = new Thickness(4, 2, 0, 0);
                grid.Children.Add(gtb);
                // The header takes the current row, and the counter moves on so the group's first
                // file goes below it.
                Grid.SetRow(gtb, counter++);

                foreach (var item in file.Value)
                {
                    #region Button
                    Button button = new Button();
                    button.Content = item.ButtonName;
                    if (item.FontBold)
                        button.FontWeight = FontWeights.Bold;
                    button.Style = FindResource("FlatButtonStyle") as Style;
                    button.Margin = new Thickness(4, 2, 4, 2);
                    button.MinHeight = 20;
                    // Tag carries the InstallFile so Button_Click can get it back from the sender.
                    button.Tag = item;
                    button.Click += new RoutedEventHandler(Button_Click);

                    grid.Children.Add(button); //place button in here

                    Grid.SetColumn(button, 0);//place in right place in this grid
                    Grid.SetRow(button, counter);
                    
                    // The file remembers its latest button, so Install All presses the button of
                    // the grid that is currently shown.
                    item.InstallButton = button;

                    // The grid is rebuilt on every group change; removing the handler before
                    // adding it keeps one subscription, so one ClickButton starts a file only
                    // once.
                    item.Click -= InstallFile_Click;
                    item.Click += InstallFile_Click;
                    #endregion

                    #region CheckBox
                    HasInstalledCheckBox checkbox = new HasInstalledCheckBox();
                    checkbox.VerticalAlignment = VerticalAlignment.Center;
                    checkbox.Visibility = System.Windows.Visibility.Hidden;
                    checkbox.Tag = item.FileName;

                    grid.Children.Add(checkbox);

                    Grid.SetColumn(checkbox, 1);//place in right place in this grid
                    Grid.SetRow(checkbox, counter);

                    item.InstallCheckBox = checkbox;

                    counter++;
                    #endregion

                }
            }

            return grid;
        }

        /// <summary>
        /// Called when Install All clicks a file, clicks the file's current button.
        /// </summary>
        private void InstallFile_Click(object sender, EventArgs e)
        {
            // Passes the file's current button as sender because Button_Click reads the
            // InstallFile back from its Tag; the null event args are not used.
            Button_Click((sender as InstallFile).InstallButton, null);
        }
        /// <summary>
        /// Called when one of the <see cref="buttonsStackPanel"/>  buttons are clicked, determines weather a file needs to be installed or downloaded.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Directory.Exists(_folderLocation))
                    Directory.CreateDirectory(_folderLocation);

                InstallFile file = (sender as Button).Tag as InstallFile;

                // InstallFile.ToString returns FileName, so the temp name is for example
                // setup.exe_PART in the download folder.
                string tempName = Path.Combine(_folderLocation, file + "_PART");

                // A temp file left from an earlier attempt is removed before a new download
                // starts.
                if (File.Exists(tempName)) //yeah yeah i know
                    File.Delete(tempName);

                DownloadFile(file, tempName);

                // The checkbox is shown as soon as DownloadFile returns, which for a new download
                // is before the download has finished.
                file.InstallCheckBox.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Starts the installer, passing the file's Params and Verb when they are not empty. During
        /// Install All (_wait) it blocks until the process exits and then sets _event so the
        /// background loop moves on; if starting fails, the catch also sets _event so the loop is
        /// not left waiting.
        /// </summary>
        public void RunInstaller(string path, InstallFile file)
        {
            try
            {
                ProcessStartInfo cmd = new ProcessStartInfo(path);

                if (!string.IsNullOrEmpty(file.Params))
                    cmd.Arguments = file.Params;
                
                if (!string.IsNullOrEmpty(file.Verb))
                    cmd.Verb = file.Verb;

                var process = Process.Start(cmd);

                if (_wait)
                {
                    process.WaitForExit();
                    _event.Set();
                }
            }
            catch (Exception ex)
            {
                ShowMessage("Error:" + ex.Message);
                if (_wait) _event.Set();
            }
        }

        /// <summary>
        /// Downloads a file from its listed address, or runs it if it was already downloaded.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="tempName"></param>
        public void DownloadFile(InstallFile file, string tempName)
        {
            try
            {
                // The Uri is parsed before the busy check, so a malformed address goes to the
                // catch and, during Install All, still sets _event.
                Uri downloadUri = new Uri(file.Uri);
                string path = Path.Combine(_folderLocation, file.FileName);

                // Only one download runs at a time; a second request is turned away with a message
                // and the active download is left as it is.
                if (_downloadStatus)
                {
                    ShowMessage("Another file is currently downloading");
                    return;
                }
                // The file and temp path are stored in fields because the completion handler has
                // no other link back to them.
                _CurrentInstallFile = file;
                _currentFileDownloading_PART = tempName;
                // A file that was already downloaded is not fetched again: it is run, or in
                // download-only mode it is just reported as done to Install All.
                if (File.Exists(path))
                {
                    if (_DownloadOnlyCheckBox.IsChecked == false)
                        RunInstaller(path, file);
                    else if (_wait)
                        _event.Set();
                    return;
                }

                // _webC keeps this client reachable for Cancel.
                WebClient client = _webC = new WebClient();
                using (client)
                {
                    btnCancel.Visibility = System.Windows.Visibility.Visible;
                    _currentFileDownloading = file.FileName;
                    // The busy flag is set before the async call, so clicks during the download
                    // are turned away.
                    _downloadStatus = true;

                    client.DownloadFileAsync(downloadUri, tempName);

                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(File_DownloadProgressChanged);
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(File_DownloadFileCompleted);
                }
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
                if (_wait) _event.Set();
            }
        }
        /// <summary>
        /// Shows the message box with the specified text - the text will be overridden if a new call to this is called.
        /// </summary>
        /// <param name="text"></param>
        public void ShowMessage(string text)
        {
            // One message is shown at a time; each call replaces the text until OK hides the box.
            _MessageBox.Visibility = Visibility.Visible;
            _MessageText.Text = text;
        }
        /// <summary>
        /// Cancels the current download
        /// </summary>
        private void btnCancelDownload(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the flag before CancelAsync lets a new download start at once, and if
                // the completion handler then gets an error it takes the branch that shows
                // e.Error.
                _downloadStatus = false;
                _webC.CancelAsync();
                btnCancel.Visibility = System.Windows.Visibility.Hidden;
                ShowMessage("Download Canceled");
                ResetPbar();
                // The partial temp file is removed; Button_Click also deletes a leftover one
                // before downloading.
                if (File.Exists(_currentFileDownloading_PART)) 
                    File.Delete(_currentFileDownloading_PART);
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Called as the file sdownloads to update it's progress on the bar
        /// </summary>
        private void File_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                if (pBar.Visibility != Visibility.Visible)
                {
                    pBar.Visibility = Visibility.Visible;
                    lblPercentage.Visibility = Visibility.Visible;
                }

                // ProgressPercentage becomes the bar value, and the label shows Value / Maximum *
                // 100, so 40 on a bar whose Maximum is 100 shows 40%.
                pBar.Value = e.ProgressPercentage;
                int percentage = (int)(pBar.Value / pBar.Maximum * 100);
                lblPercentage.Text = percentage.ToString() + "%";
                // When the bar reaches its maximum, ResetPbar hides it and sets it back to zero.
                if (pBar.Value == pBar.Maximum)
                {
                    ResetPbar();
                }
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Called when the file finishes downloading so it can install the program (if it is an install file) or clear the progress bar.
        /// </summary>
        private void File_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {

                // There are three outcomes: on success the temp file is moved to its final name
                // and run; an error that arrives after Cancel has cleared the flag shows that
                // error; any other error clears the flag and shows a generic message. Each branch
                // sets _event while Install All waits.
                if (e.Error == null)
                {
                    try
                    {//move the PART file to an exe

                        // The stored name becomes a full path in the download folder, and the
                        // field keeps that full path afterwards.
                        _currentFileDownloading = Path.Combine(_folderLocation, _currentFileDownloading);
                        // Copy with overwrite and then delete, so an older file with the same name
                        // is replaced.
                        File.Copy(_currentFileDownloading_PART, _currentFileDownloading, true);
                        File.Delete(_currentFileDownloading_PART);
                        _downloadStatus = false;
                        btnCancel.Visibility = System.Windows.Visibility.Hidden;

                        // The file is run only when download-only is off; otherwise Install All is
                        // told the file is done.
                        if (_DownloadOnlyCheckBox.IsChecked == false)
                            RunInstaller(_currentFileDownloading, _CurrentInstallFile);
                        else if (_wait)
                        {
                            _event.Set();
                        }
                    }
                    catch (Exception ex)
                    {
                        _downloadStatus = false;
                        ShowMessage("Error: " + ex.Message + " " + _folderLocation + "->" + _currentFileDownloading);
                        if (_wait) _event.Set();
                    }
                }
                else if (!_downloadStatus)
                {
                    ShowMessage("Error: " + e.Error);
                    if (_wait) _event.Set();
                }
                else
                {
                    _downloadStatus = false;
                    ShowMessage("Error while downloading file");
                    if (_wait) _event.Set();
                }
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Resets progress bar to its default state.
        /// </summary>
        private void ResetPbar()
        {
            try
            {
                pBar.Value = 0;
                pBar.Visibility = Visibility.Hidden;
                lblPercentage.Text = "";
                lblPercentage.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Auto installs all the needed files - listed in the xml for the selected application type, depending on the type of application this may not install all the needed parts.
        /// </summary>
        private void _InstallAllButton_Click(object sender, RoutedEventArgs e)
        {


            try
            {

                // The checkbox is read here on the UI thread, because the background task must not
                // touch WPF controls directly.
                var downloadonly = _DownloadOnlyCheckBox.IsChecked.Value;
                // If the list failed to load earlier, each click tries to load it again.
                if (!_loadedList)
                    Load();

                // No group selection has built _neededFiles yet, so there is nothing to install.
                if (this._neededFiles == null)
                    return;

                _Expander.IsExpanded = true;

                // Buttons are disabled for the run so manual clicks cannot interfere; ClickButton
                // still reaches Button_Click through the Click event, so the loop can still press
                // them.
                foreach (InstallFile item in _neededFiles)
                {
                    item.InstallCheckBox.Visibility = System.Windows.Visibility.Hidden;
                    item.InstallButton.IsEnabled = false;
                }

                Task.Factory.StartNew(() =>
                {

                    try
                    {

                    // While _wait is true, DownloadFile, RunInstaller and the completion handler
                    // set _event when a file is finished.
                    _wait = true;

                    foreach (InstallFile installFile in this._neededFiles)
                    {
                            // Optional files are skipped unless download-only is on: an
                            // OptionalInstall file is downloaded by Download All but not run by
                            // Install All.
                            if (downloadonly || !installFile.OptionalInstall) { 
                                // The click runs on the UI thread through the Dispatcher, and this
                                // background thread then blocks on _event until that file's
                                // download or install signals that it is done.
                                this.Dispatcher.Invoke(() => installFile.ClickButton());

                            _event.WaitOne();
                        }
                    }

                    _wait = false;

                    // After the loop, the buttons are enabled again and the message is shown, both
                    // on the UI thread.
                    this.Dispatcher.Invoke(() => {
                        try
                        {
                            foreach (InstallFile installFile in this._neededFiles)
                            {
                                    installFile.InstallButton.IsEnabled = true;
                            }

                            ShowMessage("Download Complete");
                        }
                        catch (Exception ex)
                        { ShowMessage("Error:" + ex.Message);
                        }
                    });
                    }catch(Exception ex)
                    {
                        // Errors from the background thread are passed back to the UI thread to be
                        // shown.
                        this.Dispatcher.Invoke(()=> {
                            ShowMessage("Error: " + ex.Message);
                        });
                    }
                });

            }
            catch (Exception ex)
            {
                ShowMessage("Error: " + ex.Message);
            }

        }
        /// <summary>
        /// Closes the message box
        /// </summary>
        private void _messageBoxOKButtonClick(object sender, RoutedEventArgs e)
        {
            _MessageText.Text = "";
            _MessageBox.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens the folder in explore containing the downloaded files.
        /// </summary>
        private void OpenFolder_click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the download folder in Windows Explorer; if it cannot be started, the
                // error is ignored.
                System.Diagnostics.Process.Start("Explorer.exe", _folderLocation);
            }
            catch (Exception)
            {

                return;
            }
        }

        /// <summary>
        /// True only while Install All's loop runs; while it is false, the handlers do not set
        /// _event.
        /// </summary>
        private bool _wait = false;

        /// <summary>
        /// File of the active download or run, set by DownloadFile and read by the completion
        /// handler to start the installer.
        /// </summary>
        private InstallFile _CurrentInstallFile = null;

        /// <summary>
        /// Auto-reset, so each Set releases one WaitOne of the Install All loop. A Set made before
        /// the loop waits, for example when an already downloaded file is handled synchronously
        /// inside Dispatcher.Invoke, stays signaled until the loop waits.
        /// </summary>
        private AutoResetEvent _event = new AutoResetEvent(false);

        private void _DownloadOnlyCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The button label follows download-only mode, which DownloadFile and the completion
            // handler also read.
            this._InstallAllButton.Content = "Download All";
        }

        private void _DownloadOnlyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this._InstallAllButton.Content = "Install All";
        }
    }
}
