/*
 * Backs a window that analyzes whether a machine needs the stornvme sector-size registry value. It
 * lets the user inspect, add or remove that value, and add a flag to a SQL Server service's
 * startup command. BaseViewModel supplies the analyze and set commands, the shared helpers and the
 * canExecute flag; this class adds delete, get and flag commands behind the same CanExecuteCommand
 * gate. Every handler is async void: it clears canExecute, awaits a helper call on the thread
 * pool, resumes on the UI thread to set bound result and message properties, and then sets
 * canExecute back.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Windows11DriveSectorSize.Helper;

namespace Windows11DriveSectorSize.ViewModel
{
    public class AnalyzeWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the bound delete and flag outcomes; each setter raises
        /// PropertyChanged so the view refreshes.
        /// </summary>
        private ChangeRegistryResult _deleteSectorSizeResult;
        private string _deleteSectorSizeMessage;
        private ChangeRegistryResult _addT1800SqlFlagResult;
        private string _addT1800SqlFlagMessage;

        public ICommand DeleteSectorSizeCommand { get; private set; }
        public ICommand GetSectorSizeCommand { get; private set; }
        public ICommand AddT1800SqlFlagCommand { get; private set; }


        public ChangeRegistryResult DeleteSectorSizeResult
        {
            get
            {
                return _deleteSectorSizeResult;
            }
            set
            {
                _deleteSectorSizeResult = value;
                OnPropertyChanged(nameof(DeleteSectorSizeResult));
            }
        }
        public string DeleteSectorSizeMessage
        {
            get
            {
                return _deleteSectorSizeMessage;
            }
            set
            {
                _deleteSectorSizeMessage = value;
                OnPropertyChanged(nameof(DeleteSectorSizeMessage));
            }
        }
        public ChangeRegistryResult AddT1800SqlFlagResult
        {
            get
            {
                return _addT1800SqlFlagResult;
            }
            set
            {
                _addT1800SqlFlagResult = value;
                OnPropertyChanged(nameof(AddT1800SqlFlagResult));
            }
        }
        public string AddT1800SqlFlagMessage
        {
            get
            {
                return _addT1800SqlFlagMessage;
            }
            set
            {
                _addT1800SqlFlagMessage = value;
                OnPropertyChanged(nameof(AddT1800SqlFlagMessage));
            }
        }

        public AnalyzeWindowViewModel()
        {
            InitialzeCommands();
        }

        /// <summary>
        /// Runs after BaseViewModel's constructor has built the analyze, set and close commands. It
        /// is a separate private method, so both sets of commands exist side by side.
        /// </summary>
        private void InitialzeCommands()
        {
            DeleteSectorSizeCommand = new RelayCommand(OnDeleteSectorSizeCommand, CanExecuteCommand);
            GetSectorSizeCommand = new RelayCommand(OnGetSectorSizeCommand, CanExecuteCommand);
            AddT1800SqlFlagCommand = new RelayCommand(OnAddT1800SqlFlag, CanExecuteCommand);
        }

        /// <summary>
        /// Detects the Windows version. On Windows 11 it judges the registry value if one is
        /// present, otherwise the boot disk's sector size, and from that sets AnalyzeResult and
        /// AnalyzeMessage.
        /// </summary>
        protected override async void OnAnalyzeCommand(object obj)
        {
            // The current override is saved and restored afterwards, so a cursor set elsewhere
            // survives the wait cursor.
            Cursor defaultCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            canExecute = false;

            // Resuming on the captured context keeps the property and cursor updates below on the
            // UI thread.
            OsVersion osVersion = await OsInfo.GetCurrentOsVersionAsync().ConfigureAwait(continueOnCapturedContext: true);
            switch (osVersion)
            {
                case OsVersion.Windows10:
                    {
                        AnalyzeResult = AnalyzeResult.Ok;
                        AnalyzeMessage = "Windows 10." + Environment.NewLine
                                                       + "You can now start the installation of the KEM.";
                        break;
                    }
                case OsVersion.Windows11:
                    {
                        bool existSectorSizeKey = await RegistryHelper.IsPhysicalSectorSizeKeyExistingAsync();
                        // Validity is computed even when the value is missing; IsSectorSizeValid
                        // then returns false, so it only matters inside the existSectorSizeKey
                        // branch.
                        bool existValidSectorSizeKey = await IsSectorSizeValid();
                        if (existSectorSizeKey)
                        {
                            if (existValidSectorSizeKey)
                            {
                                AnalyzeResult = AnalyzeResult.Ok;
                                AnalyzeMessage = "Your operating system meets the requirements for the KEM installation." + Environment.NewLine
                                               + "You can now start the installation of the KEM.";
                            }
                            else
                            {
                                // AnalyzeResult is not assigned here, so it keeps its previous
                                // value, which on a first run is SectorSizeTooBig from the base
                                // constructor.
                                AnalyzeMessage = "The registry key already exists, but is not compatible for an SQL Server installation.";
                            }
                        }
                        else
                        {
                            var physicalSectorSize = await DriveInfo.GetPhysicalSectorSizeAsync();
                            // A boot disk reporting 8192 lands here and shows the set button;
                            // 4096, or 0 when no boot disk was found, counts as Ok.
                            if (physicalSectorSize > 4096)
                            {
                                AnalyzeResult = AnalyzeResult.SectorSizeTooBig;
                                AnalyzeMessage = $"The sector size is too big: {physicalSectorSize} bytes.";
                                SectorSizeButtonVisibility = Visibility.Visible;
                            }
                            else
                            {
                                AnalyzeResult = AnalyzeResult.Ok;
                                AnalyzeMessage = "Your operating system meets the requirements for the KEM installation." + Environment.NewLine
                                               + "You can now start the installation of the KEM.";
                            }
                        }
                        break;
                    }
                // OsInfo only ever returns Unknown, Windows10 or Windows11, so these three cases
                // cover all its results.
                case OsVersion.Unknown:
                    {
                        AnalyzeResult = AnalyzeResult.WindowsTooOld;
                        AnalyzeMessage = "Windows version is too old. At least Windows 10 is needed!";
                        break;
                    }
            }

            Mouse.OverrideCursor = defaultCursor;
            // Setting canExecute back and raising CanExecuteChanged on AnalyzeCommand lets its
            // bound control re-query CanExecuteCommand and re-enable.
            canExecute = true;
            ((RelayCommand)AnalyzeCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Writes the sector-size value and confirms it by re-reading; unlike MainWindowViewModel,
        /// this handler neither asks for nor schedules a restart.
        /// </summary>
        protected override async void OnSetSectorSizeCommand(object obj)
        {
            try
            {
                canExecute = false;
                await RegistryHelper.CreatePhysicalSectorSizeKeyAsync();
                // Existence is checked rather than contents, because CreatePhysicalSectorSizeKey
                // keeps any value that was already present.
                if (await RegistryHelper.IsPhysicalSectorSizeKeyExistingAsync())
                {
                    SetSectorSizeResult = ChangeRegistryResult.Ok;
                    SetSectorSizeMessage = "The key was successfully added to the registry.";
                }
                else
                {
                    SetSectorSizeMessage = "Create key failed!";
                }
            }
            catch
            {
                Result = ChangeRegistryResult.Error;
                SetSectorSizeMessage = "An error occured." + Environment.NewLine + Environment.NewLine
                                       + "The registry could not be modified.";
            }
            canExecute = true;
        }

        /// <summary>
        /// Removes the value and confirms by re-checking that it is gone; a value that was already
        /// absent also ends as Ok.
        /// </summary>
        private async void OnDeleteSectorSizeCommand(object obj)
        {
            try
            {
                canExecute = false;
                await RegistryHelper.DeletePhysicalSectorSizeKeyAsync();
                if (!await RegistryHelper.IsPhysicalSectorSizeKeyExistingAsync())
                {
                    DeleteSectorSizeResult = ChangeRegistryResult.Ok;
                    DeleteSectorSizeMessage = "The key was successfully deleted in the registry.";
                }
                else
                {
                    DeleteSectorSizeResult = ChangeRegistryResult.Error;
                    DeleteSectorSizeMessage = "Delete key failed!";
                }
            }
            catch
            {
                DeleteSectorSizeResult = ChangeRegistryResult.Error;
                DeleteSectorSizeMessage = "Delete key failed!";
            }
            canExecute = true;
        }

        /// <summary>
        /// Shows the stored multi-string joined with " / ". For example, {"* 4095"} gives "Key
        /// available: * 4095", and {"a", "b"} gives "Key available: a / b".
        /// </summary>
        private async void OnGetSectorSizeCommand(object obj)
        {
            try
            {
                canExecute = false;
                var value = await RegistryHelper.GetPhysicalSectorSizeKeyValueAsync();
                // A value that is not a multi-string arrives as null, so Length throws and the
                // catch reports a generic error.
                if (value.Length > 0)
                {
                    GetSectorSizeMessage = "Key available: ";
                    foreach (var line in value)
                    {
                        // The separator goes before every entry except the first, which is
                        // detected by the message still equalling the prefix.
                        if (GetSectorSizeMessage != "Key available: ")
                        {
                            GetSectorSizeMessage += " / ";
                        }
                        GetSectorSizeMessage += line;
                    }
                }
                else
                {
                    GetSectorSizeMessage = "Key not available or empty.";
                }
            }
            catch
            {
                GetSectorSizeMessage = "An error occured.";
            }
            canExecute = true;
        }

        /// <summary>
        /// Appends the flag to the SQL Server service's ImagePath. Ok is reported whenever no
        /// exception occurs, including when the flag was already there or ImagePath is missing.
        /// </summary>
        private async void OnAddT1800SqlFlag(object obj)
        {
            canExecute = false;

            try
            {
                await RegistryHelper.AddT1800SqlFlagAsync();
                AddT1800SqlFlagResult = ChangeRegistryResult.Ok;
                AddT1800SqlFlagMessage = "The flag was successfully added.";
            }
            catch
            {
                AddT1800SqlFlagResult = ChangeRegistryResult.Error;
                AddT1800SqlFlagMessage = "Add flag failed!";
            }
            canExecute = true;
        }
    }
}
