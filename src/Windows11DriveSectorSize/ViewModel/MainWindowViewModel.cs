/*
 * Drives the main analysis window, starting the analysis as soon as the view model is constructed.
 * When the boot disk's sector size is too big, it offers a button that writes the sector-size
 * registry value, registers this program to run once after a restart, and counts down ten seconds
 * before restarting Windows. The analysis follows AnalyzeWindowViewModel's flow, with different
 * messages and the button hidden at the start of each run. The countdown uses a
 * System.Timers.Timer, whose Elapsed handler runs off the UI thread, so the restart goes back
 * through the SynchronizationContext captured in the constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Windows11DriveSectorSize.Helper;
using Timer = System.Timers.Timer;

namespace Windows11DriveSectorSize.ViewModel
{
    public class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Captured from the thread that constructs the view model; the timer callback runs the
        /// restart through it.
        /// </summary>
        private SynchronizationContext UiContext { get; set; }
        public MainWindowViewModel()
        {
            UiContext = SynchronizationContext.Current;

            // OnAnalyzeCommand is async void, so construction returns at its first await and the
            // analysis finishes later on the UI context.
            OnAnalyzeCommand(null);
        }

        protected override async void OnAnalyzeCommand(object obj)
        {
            Cursor defaultCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            // Hidden at the start, so a repeated analysis shows the button only when the too-big
            // case is hit again.
            SectorSizeButtonVisibility = Visibility.Collapsed;
            canExecute = false;

            OsVersion osVersion = await OsInfo.GetCurrentOsVersionAsync().ConfigureAwait(continueOnCapturedContext: true);
            switch (osVersion)
            {
                case OsVersion.Windows10:
                    {
                        AnalyzeResult = AnalyzeResult.Ok;
                        AnalyzeMessage = "Your operating system meets the requirements for the KEM installation." + Environment.NewLine
                                       + "You can now start the installation of the KEM.";
                        break;
                    }
                case OsVersion.Windows11:
                    {
                        bool existSectorSizeKey = await RegistryHelper.IsPhysicalSectorSizeKeyExistingAsync();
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
                                // AnalyzeResult is left as it was here, so an existing value that
                                // doesn't parse as valid is reported only through the message.
                                AnalyzeMessage = "The registry key already exists with unknown value. The registry key must be checked manually.";
                            }
                        }
                        else
                        {
                            var sectorSize = await DriveInfo.GetPhysicalSectorSizeAsync();
                            if (sectorSize > 4096)
                            {
                                AnalyzeResult = AnalyzeResult.SectorSizeTooBig;
                                AnalyzeMessage = "Your operating system does not currently meet the requirements for the KEM installation. The sector size is too big." + Environment.NewLine
                                               + "The following button sets the sector size to 4096 bytes and restarts the computer. After the restart, the KEM installation can be continued.";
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
                case OsVersion.Unknown:
                    {
                        AnalyzeResult = AnalyzeResult.WindowsTooOld;
                        AnalyzeMessage = "Windows version is too old. At least Windows 10 is needed!";
                        break;
                    }
            }

            Mouse.OverrideCursor = defaultCursor;
            canExecute = true;
            ((RelayCommand)AnalyzeCommand).RaiseCanExecuteChanged();
        }

        protected override async void OnSetSectorSizeCommand(object obj)
        {
            try
            {
                canExecute = false;

                // No is the default button, so pressing Enter does not restart; answering No
                // re-enables the commands and leaves the registry unchanged.
                var result = MessageBox.Show("Before restarting, make sure that the data of all other applications are saved. Otherwise, this data will be lost." + Environment.NewLine + Environment.NewLine
                                             + "Do you really want to restart now?", "Restart computer", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                if (result == MessageBoxResult.No)
                {
                    canExecute = true;
                    return;
                }

                await RegistryHelper.CreatePhysicalSectorSizeKeyAsync();
                // Only existence is confirmed; CreatePhysicalSectorSizeKey keeps any earlier
                // value, and that value is not rechecked here.
                if (await RegistryHelper.IsPhysicalSectorSizeKeyExistingAsync())
                {
                    int secondsUntilRestart = 10;
                    Result = ChangeRegistryResult.Ok;
                    SetSectorSizeMessage = $"The key was successfully written to the registry.{Environment.NewLine}The computer will be restarted in {secondsUntilRestart} Seconds.";
                    // Registers the running executable's path under a fixed RunOnce name so it
                    // starts again after the restart; an existing entry with that name is kept.
                    await RegistryHelper.RunApplicationAfterRestartAsync(System.Reflection.Assembly.GetEntryAssembly().Location, "Renrara.Kem.InstallAnalyzer");
                    var shutdownTimer = new Timer(1000);
                    // Each one-second tick decrements the counter before showing it, so the
                    // message reads 9, 8, … 0, and the tenth tick, about ten seconds in, triggers
                    // the restart.
                    shutdownTimer.Elapsed += (object o, ElapsedEventArgs i) =>
                    {
                        SetSectorSizeMessage = $"The key was successfully written to the registry.{Environment.NewLine}The computer will be restarted in {--secondsUntilRestart} Seconds.";
                        if (secondsUntilRestart == 0)
                        {
                            shutdownTimer.Stop();
                            // The delegate runs on the captured UI context, where it starts
                            // shutdown.exe with a two-second delay and then calls
                            // Application.Current.Shutdown.
                            UiContext.Send(async x =>
                            {
                                await CommandHelper.RestartPcAsync(2);
                                Application.Current.Shutdown();
                            }, null);
                        }
                    };
                    // AutoReset keeps the timer firing every second until the handler stops it at
                    // zero; setting Enabled and calling Start both start it.
                    shutdownTimer.AutoReset = true;
                    shutdownTimer.Enabled = true;
                    shutdownTimer.Start();
                }
                else
                {
                    SetSectorSizeMessage = "Create key failed!";
                }
            }
            catch
            {
                // Any exception from the dialog or the registry calls ends up here with an Error
                // result.
                Result = ChangeRegistryResult.Error;
                SetSectorSizeMessage = "An error occured." + Environment.NewLine + Environment.NewLine
                                       + "The registry could not be modified.";
            }
        }
    }
}
