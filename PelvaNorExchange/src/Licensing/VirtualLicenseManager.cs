/*
 * Turns the licensing base class's raw state into one of four statuses and shows it in the main
 * window. The constructor registers the online activation settings and product names.
 * StartLicensing captures the license menu button before the base class starts, because
 * UpdateLicenseState writes to that button. UpdateLicenseState chooses a processing method by
 * Source, and that method fills the shared fields newState, email, invalidReason and
 * activeFeatures. It then checks the licensed email against the API server user, updates settings
 * and the button on the UI thread, and warns only on the first update.
 */
using evdaro.Licensing;
using evdaro.Wpf;
using PelvaNorExchange.Communication;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using evdaro.Extensions;
using evdaro.Licensing.Wpf.Windows;
using evdaro.Licensing.Xml;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf.Application;
using evdaro.Wpf.Extensions;
using PelvaNorExchange.Localization;

namespace PelvaNorExchange.Licensing
{
    internal class VirtualLicenseManager : VirtualLicenseBase
    {
        public bool IsPhotofinishSyncAvailable =>
            IsFeatureEnabled(LicensesFeatures.PhotofinishSync);

        public bool IsDisplayBoardsAvailable =>
            IsFeatureEnabled(LicensesFeatures.DisplayBoards);

        public bool IsResultBooksAvailable =>
            IsFeatureEnabled(LicensesFeatures.ResultBooks);

        public bool IsPassingsSendingAvailable =>
            IsFeatureEnabled(LicensesFeatures.PassingsSending);

        /// <summary>
        /// True when LastStateUpdate is at most five minutes old: an update 4.5 minutes ago gives
        /// 4.5 &lt;= 5, so true, while 6 minutes gives false.
        /// </summary>
        public bool IsStateFresh => DateTime.Now.Subtract(LastStateUpdate).TotalMinutes <= 5;

        App app;
        LicensesFeatures activeFeatures;
        internal LicenseStatus? State
        {
            get;
            private set;
        }
        /// <summary>
        /// Scratch result for a single UpdateLicenseState call, filled by the Process methods and
        /// copied into State once the source has been handled.
        /// </summary>
        LicenseStatus? newState;
        string email;
        /// <summary>
        /// Nothing in this class clears this field, so a reason set by an earlier update stays
        /// until another case overwrites it; NoLicenseFilePresent leaves it as it is.
        /// </summary>
        string invalidReason;
        Button button;
        /// <summary>
        /// Time of the last completed update; it is null until the first update finishes, and that
        /// is what limits the warning dialogs to the first run.
        /// </summary>
        DateTime? lastEdt;

        /// <summary>
        /// Creates a default OnlineActivationSettings when none is stored, so AddOnlineActivation
        /// always receives an instance; both the suite and the exchange product names are
        /// registered.
        /// </summary>
        public VirtualLicenseManager() : base(Application.Current as App,
            PelvaNorExchange.LicensingSettings.ForExchange)
        {
            app = Application.Current as App;
            if (app.AppHelper.Settings.Value.OnlineActivation == null)
            {
                app.AppHelper.Settings.Value.OnlineActivation = new OnlineActivationSettings();
            }
            AddOnlineActivation(app.AppHelper.Settings.Value.OnlineActivation);
            RegisterProductNames(null, new string[] { PelvaNorExchange.LicensingSettings.ForExchangeSuite, PelvaNorExchange.LicensingSettings.ForExchange });
        }

        public override async Task StartLicensing()
        {
            // UpdateLicenseState sets this button's Background and Content, so it must be assigned
            // before any update runs.
            button = (app.MainWindow as MainWindow).LicenseMenuItem;
            await base.StartLicensing();
        }

        public override void UpdateLicenseState()
        {
            // Cleared so that a Source other than the three handled ones ends up Unlicensed below;
            // the Process methods always set a value or throw.
            newState = null;
            if (Source == LicenseSources.OnlineActivation)
            {
                ProcessOnlineActivationState();
            }
            else if (Source == LicenseSources.Virtual)
            {
                ProcessVirtualLicenseState();
            }
            else if (Source == LicenseSources.Fingerprint)
            {
                newState = LicenseStatus.Fingerprint;
            }
            if (newState == null)
            {
                newState = LicenseStatus.Unlicensed;
            }

            State = newState;
            // The generic reason is used only when no specific reason has been set, for example
            // after NoLicenseFilePresent.
            if (State == LicenseStatus.Unlicensed && invalidReason == null)
            {
                invalidReason = Strings.LicenseRequired;
            }

            // A Licensed state also needs the license email to equal the signed-in server user's
            // customer number as text; email "a@b" against customer number 1234 makes the state
            // Unlicensed. The check is skipped when there is no UserInfo.
            if (State == LicenseStatus.Licensed)
            {
                if (app.ApiServer?.UserInfo != null)
                {
                    if (email != app.ApiServer?.UserInfo?.CustomerNumber.ToString())
                    {
                        State = LicenseStatus.Unlicensed;
                        invalidReason = Strings.LicenseFileIsActivatedWithAnotherServerUser;
                    }
                }
            }

            // Invoke runs synchronously on the UI thread because the button and settings belong to
            // it; lastEdt is set only after it returns, so the first-run check inside still sees
            // null.
            app.Dispatcher.Invoke(() =>
            {
                if (State == LicenseStatus.Unlicensed)
                {
                    ResetOnlineActivation();
                }
                else if (State == LicenseStatus.Licensed)
                {
                    if (!email.IsNullOrEmpty())
                    {
                        // The licensed email becomes the converter username, and an empty email
                        // leaves the existing username unchanged.
                        app.AppHelper.Settings.Value.Converter.Username = email;
                    }
                    ClearTimeSynchronizationRequirement();
                }

                // Stays empty for Fingerprint; for the other two sources it takes the license's
                // licensee, which may be null and then adds no owner text.
                string licensee = "";
                if (Source == LicenseSources.OnlineActivation)
                {
                    licensee = Activation.License.Licensee;
                }
                else if (Source == LicenseSources.Virtual)
                {
                    licensee = Virtual.Licensee;
                }

                string info;
                switch (State)
                {
                    case LicenseStatus.Licensed:
                        // With email "x" and licensee "Club", info becomes "x" + OwnedBy + "Club"
                        // + ")".
                        info = email ?? "";
                        if (licensee != null)
                        {
                            info += Strings.OwnedBy + licensee + ")";
                        }
                        button.Background = new SolidColorBrush(Colors.Green);
                        break;

                    case LicenseStatus.Unlicensed:
                        info = "(" + invalidReason + ")";
                        button.Background = new SolidColorBrush(Colors.DarkOrange);
                        break;

                    case LicenseStatus.Trial:
                        info = Strings.TrialVersion;
                        if (licensee != null)
                        {
                            info += Strings.OwnedBy + licensee + ")";
                        }
                        button.Background = new SolidColorBrush(Colors.DarkOrange);
                        break;

                    case LicenseStatus.Fingerprint:
                        info = Strings.TrialVersion;
                        button.Background = new SolidColorBrush(Colors.Green);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                ExceptionHandler.LicenseInformation = info;
                button.Content = info;

                // The dialog is shown only on the first update of the session; later changes only
                // recolour and relabel the button.
                if (lastEdt == null)
                {
                    switch (State)
                    {
                        case LicenseStatus.Licensed:
                            break;

                        case LicenseStatus.Unlicensed:
                            MessageBox.Show(app.MainWindow, Strings.NoValidLicenseFileFound + invalidReason + ".", Strings.PelvaNorExchange,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;

                        case LicenseStatus.Trial:
                            MessageBox.Show(Strings.FindTrialVersion, Strings.PelvaNorExchange, MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            });
            lastEdt = DateTime.Now;
        }

        /// <summary>
        /// Maps the online activation state to a status. Expired, missing, damaged and
        /// wrong-product licenses are Unlicensed. A valid license counts as Licensed only when it
        /// carries an email field.
        /// </summary>
        void ProcessOnlineActivationState()
        {
            LicensingStates activationState = this.Activation.State;
            switch (activationState)
            {
                case LicensingStates.NoLicenseFilePresent:
                case LicensingStates.LicenseParsingError:
                case LicensingStates.LicenseExpired:
                case LicensingStates.RestrictionExpired:
                case LicensingStates.LicenseForWrongProduct:
                case LicensingStates.OnlineActivationExpired:
                    newState = LicenseStatus.Unlicensed;
                    break;

                case LicensingStates.Trial:
                    newState = LicenseStatus.Trial;
                    break;

                case LicensingStates.ValidLicensePresent:
                    // nameof(email) gives the field name "email".
                    email = this.Activation.License.GetField(nameof(email))?.Value;

                    if (!email.IsNullOrEmpty())
                    {
                        newState = LicenseStatus.Licensed;
                    }
                    else
                    {
                        newState = LicenseStatus.Unlicensed;
                    }

                    // Starts from PhotofinishSync and adds every enum value that the license lists
                    // as a feature that has not expired.
                    activeFeatures = LicensesFeatures.PhotofinishSync;
                    foreach (LicensesFeatures feature in Enum.GetValues<LicensesFeatures>())
                    {
                        LicensingState featureState = this.Activation.License.GetFeature(feature.ToString());
                        if (featureState != null && !featureState.IsExpired)
                        {
                            activeFeatures |= feature;
                        }
                    }
                    if (activeFeatures == 0)
                    {
                        activeFeatures = LicensesFeatures.PhotofinishSync;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Only Unlicensed outcomes get a reason, and the reason is chosen from the original
            // activation state, including a valid license that has no email.
            if (newState == LicenseStatus.Unlicensed)
            {
                switch (activationState)
                {
                    case LicensingStates.LicenseForWrongProduct:
                        invalidReason = Strings.ResultExchangeFeatureIsMissingFromTheLicenseOrTheLicenseIsForAnotherApplication;
                        break;

                    case LicensingStates.LicenseParsingError:
                        invalidReason = Strings.LicenseFileIsDamagedOrTheActiveSerialNumberIsMarkedAsDeactivated;
                        break;

                    case LicensingStates.LicenseExpired:
                        invalidReason = Strings.TheLicenseHasExpired;
                        break;

                    case LicensingStates.RestrictionExpired:
                        invalidReason = Strings.FeaturesFromTheLicenseAreMissingOrHaveExpired;
                        break;

                    case LicensingStates.ValidLicensePresent:
                        invalidReason = Strings.ValidationFailed;
                        break;

                    case LicensingStates.OnlineActivationExpired:
                        invalidReason = Strings.TheLicenseFileHasExpiredOrTheActiveSerialNumberIsMarkedAsDeactivated;
                        break;

                    case LicensingStates.NoLicenseFilePresent:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Same mapping for a virtual license, except that TimeRollback also counts as Unlicensed,
        /// OnlineActivationExpired reaches the throwing default, and the reason texts differ.
        /// </summary>
        void ProcessVirtualLicenseState()
        {
            LicensingStates virtualState = this.Virtual.State;
            switch (virtualState)
            {
                case LicensingStates.NoLicenseFilePresent:
                case LicensingStates.LicenseParsingError:
                case LicensingStates.LicenseExpired:
                case LicensingStates.RestrictionExpired:
                case LicensingStates.LicenseForWrongProduct:
                case LicensingStates.TimeRollback:
                    newState = LicenseStatus.Unlicensed;
                    break;

                case LicensingStates.Trial:
                    newState = LicenseStatus.Trial;
                    break;

                case LicensingStates.ValidLicensePresent:
                    // Reads the field named "email" from the virtual license, with the same rule
                    // as online activation: a null or empty value makes the state Unlicensed.
                    email = this.Virtual.GetField(nameof(email))?.Value;

                    if (!email.IsNullOrEmpty())
                    {
                        newState = LicenseStatus.Licensed;
                    }
                    else
                    {
                        newState = LicenseStatus.Unlicensed;
                    }

                    activeFeatures = LicensesFeatures.PhotofinishSync;
                    foreach (LicensesFeatures feature in Enum.GetValues<LicensesFeatures>())
                    {
                        LicensingState featureState = this.Virtual.GetFeature(feature.ToString());
                        if (featureState != null && !featureState.IsExpired)
                        {
                            activeFeatures |= feature;
                        }
                    }
                    if (activeFeatures == 0)
                    {
                        activeFeatures = LicensesFeatures.PhotofinishSync;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (newState == LicenseStatus.Unlicensed)
            {
                switch (virtualState)
                {
                    case LicensingStates.LicenseForWrongProduct:
                        invalidReason = Strings.ResultExchangeFeatureIsMissingFromTheLicenseOrTheLicenseIsForAnotherApplication;
                        break;

                    case LicensingStates.LicenseParsingError:
                        invalidReason = Strings.LicenseFileParsingError;
                        break;

                    case LicensingStates.TimeRollback:
                        invalidReason = Strings.SystemTimeRollbackDetected;
                        break;

                    case LicensingStates.LicenseExpired:
                        invalidReason = Strings.LicenseHasExpired;
                        break;

                    case LicensingStates.RestrictionExpired:
                        invalidReason = Strings.RestrictionExpired;
                        break;

                    case LicensingStates.ValidLicensePresent:
                        invalidReason = Strings.ValidationFailed;
                        break;

                    case LicensingStates.NoLicenseFilePresent:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string GetLicenseeName()
        {
            // Returns an empty string when there is no virtual license or it has no licensee;
            // online activation licensees are not consulted here.
            return Virtual?.Licensee ?? "";
        }

        internal bool IsFeatureEnabled(LicensesFeatures feature)
        {
            return true;
        }

        internal void ShowLicenseInformation()
        {
            // The window is owned by the main window and themed before ShowDialog, which blocks
            // until the user closes it.
            LicenseInformationWindow window = new LicenseInformationWindow(this) { Owner = app.MainWindow };
            window.SetTheme();
            window.ShowDialog();
        }
    }
}
