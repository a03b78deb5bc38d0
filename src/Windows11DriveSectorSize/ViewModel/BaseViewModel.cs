/*
 * Holds the state and commands shared by the analysis view models. That covers the bound result
 * and message properties, the analyze, set and close commands, and one helper each for disks, the
 * OS, the registry and restarting. All commands share the single canExecute flag through
 * CanExecuteCommand, so while a handler has cleared it, every command built on it reports false.
 * Subclasses override OnAnalyzeCommand and OnSetSectorSizeCommand, which do nothing here, and
 * IsSectorSizeValid decides whether an existing registry value is acceptable.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Windows11DriveSectorSize.Helper;

namespace Windows11DriveSectorSize.ViewModel
{
    public class BaseViewModel : BaseNotifyPropertyChanged
    {
        private string _analyzeMessage;
        private AnalyzeResult _analyzeResult;
        private string _setSectorSizeMessage;
        private ChangeRegistryResult _setSectorSizeResult;
        private string _getSectorSizeMessage;
        /// <summary>
        /// Starts Collapsed; the analysis makes it visible only when the boot disk's sector size
        /// exceeds 4096.
        /// </summary>
        private Visibility _sectorSizeButtonVisibility;
        /// <summary>
        /// General outcome of a registry change: None at construction, then Ok or Error as set by
        /// the set-sector-size handlers.
        /// </summary>
        private ChangeRegistryResult _result;

        public string AnalyzeMessage
        {
            get
            {
                return _analyzeMessage;
            }
            set
            {
                _analyzeMessage = value;
                OnPropertyChanged(nameof(AnalyzeMessage));
            }
        }
        public AnalyzeResult AnalyzeResult
        {
            get
            {
                return _analyzeResult;
            }
            set
            {
                _analyzeResult = value;
                OnPropertyChanged(nameof(AnalyzeResult));
            }
        }
        public string SetSectorSizeMessage
        {
            get
            {
                return _setSectorSizeMessage;
            }
            set
            {
                _setSectorSizeMessage = value;
                OnPropertyChanged(nameof(SetSectorSizeMessage));
            }
        }
        public ChangeRegistryResult SetSectorSizeResult
        {
            get
            {
                return _setSectorSizeResult;
            }
            set
            {
                _setSectorSizeResult = value;
                OnPropertyChanged(nameof(SetSectorSizeResult));
            }
        }
        public string GetSectorSizeMessage
        {
            get
            {
                return _getSectorSizeMessage;
            }
            set
            {
                _getSectorSizeMessage = value;
                OnPropertyChanged(nameof(GetSectorSizeMessage));
            }
        }
        public Visibility SectorSizeButtonVisibility
        {
            get
            {
                return _sectorSizeButtonVisibility;
            }
            set
            {
                _sectorSizeButtonVisibility = value;
                OnPropertyChanged(nameof(SectorSizeButtonVisibility));
            }
        }
        public ChangeRegistryResult Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
                OnPropertyChanged(nameof(Result));
            }
        }

        public ICommand AnalyzeCommand { get; private set; }
        public ICommand SetSectorSizeCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// Shared gate read by CanExecuteCommand; handlers clear it while they work and restore it
        /// afterwards.
        /// </summary>
        protected bool canExecute = true;
        /// <summary>
        /// The helpers are created once per view model and reused by every handler.
        /// </summary>
        protected readonly DriveInfo DriveInfo = new DriveInfo();
        protected readonly OsInfo OsInfo = new OsInfo();
        protected readonly RegistryHelper RegistryHelper = new RegistryHelper();
        protected readonly CommandHelper CommandHelper = new CommandHelper();

        /// <summary>
        /// Runs before any derived constructor, so the commands exist and AnalyzeResult starts as
        /// SectorSizeTooBig before a subclass begins its analysis.
        /// </summary>
        public BaseViewModel()
        {
            InitialzeCommands();
            SectorSizeButtonVisibility = Visibility.Collapsed;
            AnalyzeResult = AnalyzeResult.SectorSizeTooBig;
            Result = ChangeRegistryResult.None;
        }

        protected virtual void OnAnalyzeCommand(object obj)
        {
        }
        protected virtual void OnSetSectorSizeCommand(object obj)
        {
        }
        private void OnCloseCommand(object obj)
        {
            canExecute = false;
            // canExecute is cleared first, so no command reports itself executable while the
            // application shuts down.
            Application.Current.Shutdown();
        }

        private void InitialzeCommands()
        {
            AnalyzeCommand = new RelayCommand(OnAnalyzeCommand, CanExecuteCommand);
            SetSectorSizeCommand = new RelayCommand(OnSetSectorSizeCommand, CanExecuteCommand);
            CloseCommand = new RelayCommand(OnCloseCommand, CanExecuteCommand);
        }

        protected bool CanExecuteCommand(object arg)
        {
            return canExecute;
        }

        /// <summary>
        /// Accepts the value only when it is a single-entry multi-string whose text parses to at
        /// most 4095 after removing the first asterisk and trimming. "* 4095" becomes "4095" and is
        /// valid, "* 4096" is not, and null, empty or multi-entry values are rejected.
        /// </summary>
        protected async Task<bool> IsSectorSizeValid()
        {
            var keyValue = await RegistryHelper.GetPhysicalSectorSizeKeyValueAsync();
            if (keyValue != null && keyValue.Count() == 1)
            {
                var value = keyValue[0];
                var asteriskPosition = value.IndexOf('*');
                if (asteriskPosition >= 0)
                {
                    // Only the first asterisk is removed, so "**4095" leaves "*4095", which fails
                    // to parse.
                    value = value.Remove(asteriskPosition, 1);
                }
                if (int.TryParse(value.Trim(), out int number))
                {
                    if (number <= 4095)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
