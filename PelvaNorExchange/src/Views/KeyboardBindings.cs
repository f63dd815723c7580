/*
 * Defines the default global hotkeys for lap counting and display-board reference times, all on
 * Ctrl+Alt+Shift, and turns a triggered binding into changes on the boards' BaseSettings.
 * OnProcessBinding reads the binding's Commands value and ProcessCommand sends it to one handler.
 * Each handler loops over app.ApiServer.Displayboards.Boards and writes the same field on every
 * board. Set handlers stamp the current competition clock time, cut to whole seconds unless
 * configuration asks for full precision. Clear handlers set the field to null, and lap handlers
 * step the counter and keep it between zero and TotalLaps.
 */
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Wpf.CommandBindings;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.Localization;
using System.Windows.Input;
using System.Xml.Serialization;
using Resources = PelvaNorExchange.Localization.Strings;

namespace PelvaNorExchange.Views
{
    public class KeyboardBindings : evdaro.Wpf.CommandBindings.KeyboardBindings
    {
        private App app;

        public KeyboardBindings() : base()
        {
            // Every handler reads boards and configuration through app, so this must be an App
            // instance before any binding is processed.
            app = System.Windows.Application.Current as App;
        }

        public override List<KeyboardBinding> GetDefaultBindings()
        {
            // Each entry passes the enum name and its localized display text, then the modifiers
            // and key: Up for LapUp, Down for LapDown, F12 for Lap, F7/F8 to set or clear the gap
            // time, and F5/F6 to set or clear the countdown time.
            return new List<KeyboardBinding>
            {
                new(this,Commands.LapUp.ToString(), Commands.LapUp.ToLocalizedString(Resources.ResourceManager),ModifierKeys.Alt|ModifierKeys.Control|ModifierKeys.Shift,Key.Up){ IsGlobalBinding=true },
                new(this,Commands.LapDown.ToString(), Commands.LapDown.ToLocalizedString(Resources.ResourceManager), ModifierKeys.Alt|ModifierKeys.Control|ModifierKeys.Shift,Key.Down){ IsGlobalBinding=true},
                new(this,Commands.Lap.ToString(), Commands.Lap.ToLocalizedString(Resources.ResourceManager), ModifierKeys.Alt|ModifierKeys.Control|ModifierKeys.Shift,Key.F12){ IsGlobalBinding=true},

                new(this,Commands.SetGapReferenceTime.ToString(),Commands.SetGapReferenceTime.ToLocalizedString(Resources.ResourceManager), ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift, Key.F7){ IsGlobalBinding=true },
                new(this,Commands.ClearGapReferenceTime.ToString(),Commands.ClearGapReferenceTime.ToLocalizedString(Resources.ResourceManager), ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift, Key.F8){ IsGlobalBinding=true },
                new(this,Commands.SetRuntimeCountdownReferenceTime.ToString(),Commands.SetRuntimeCountdownReferenceTime.ToLocalizedString(Resources.ResourceManager), ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift, Key.F5){ IsGlobalBinding=true },
                new(this,Commands.ClearRuntimeCountdownReferenceTime.ToString(),Commands.ClearRuntimeCountdownReferenceTime.ToLocalizedString(Resources.ResourceManager), ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift, Key.F6){ IsGlobalBinding=true },
            };
        }

        public override void OnProcessBinding(KeyboardBinding binding)
        {
            // A null binding is ignored, so no board changes.
            if (binding == null)
                return;

            var command = binding.GetCommand<Commands>();

            ProcessCommand(command);
        }

        private void ProcessCommand(Commands command)
        {
            switch (command)
            {
                case Commands.LapUp:
                    ProcessLapCommand(true);
                    break;

                case Commands.LapDown:
                    ProcessLapCommand(false);
                    break;

                case Commands.Lap:
                    ProcessLapCommand();
                    break;
                case Commands.SetGapReferenceTime:
                    ProcessSetGapReferenceTime();
                    break;
                case Commands.ClearGapReferenceTime:
                    ProcessClearGapReferenceTime();
                    break;
                case Commands.SetRuntimeCountdownReferenceTime:
                    ProcessSetRuntimeCountdownReferenceTime();
                    break;
                case Commands.ClearRuntimeCountdownReferenceTime:
                    ProcessClearRuntimeCountdownReferenceTime();
                    break;
                // Any Commands value without a case changes nothing.
                default:
                    return;
            }
        }

        private void ProcessClearRuntimeCountdownReferenceTime()
        {
            // Null marks the countdown reference as unset on each board.
            foreach(var board in app.ApiServer.Displayboards.Boards)
            {
                board.BaseSettings.ReferenceTime = null;
            }
        }

        private void ProcessClearGapReferenceTime()
        {
            foreach (var board in app.ApiServer.Displayboards.Boards)
            {
                board.BaseSettings.GapLeaderTimeOfDay = null;
            }
        }

        private void ProcessSetRuntimeCountdownReferenceTime()
        {
            var refTime = evdaro.Competition.Clock.DateTimeNow;
            // Without full precision the fraction is dropped, e.g. 14:03:27.845 becomes
            // 14:03:27.000; the rebuilt DateTime has Kind Unspecified.
            if (!app.AppHelper.Config.Value.Displayboards.ReferenceTimesFullPrecision)
                refTime = new DateTime(refTime.Year, refTime.Month, refTime.Day, refTime.Hour, refTime.Minute, refTime.Second);

            // refTime is read once before the loop, so every board gets the identical instant.
            foreach (var board in app.ApiServer.Displayboards.Boards)
            {
                board.BaseSettings.ReferenceTime = refTime;
            }
        }

        private void ProcessSetGapReferenceTime()
        {
            // Same rounding rule as the countdown handler, but the value goes to
            // GapLeaderTimeOfDay.
            var refTime = evdaro.Competition.Clock.DateTimeNow;
            if (!app.AppHelper.Config.Value.Displayboards.ReferenceTimesFullPrecision)
                refTime = new DateTime(refTime.Year, refTime.Month, refTime.Day, refTime.Hour, refTime.Minute, refTime.Second);

            foreach (var board in app.ApiServer.Displayboards.Boards)
            {
                board.BaseSettings.GapLeaderTimeOfDay = refTime;
            }
        }

        /// <summary>
        /// up true forces an increment and false a decrement on every board. Null follows each
        /// board's own LapCounterMode, and boards in any other mode are skipped untouched.
        /// </summary>
        private void ProcessLapCommand(bool? up=null)
        {
            foreach (var board in app.ApiServer.Displayboards.Boards)
            {
                // An unset lap count is treated as 0.
                var laps = board.BaseSettings.Laps ?? 0;

                if (up == true)
                {
                    laps++;
                }
                else if (up == false)
                {
                    laps--;
                }
                else if (board.BaseSettings.LapCounterMode == LapCounterModes.Up)
                {
                    laps++;
                }
                else if (board.BaseSettings.LapCounterMode == LapCounterModes.Down)
                {
                    laps--;
                }
                else
                    continue;

                // Clamp: Laps 0 with LapDown stays 0, and Laps 10 with TotalLaps 10 and LapUp
                // stays 10; with TotalLaps null there is no upper limit.
                if (laps < 0)
                    laps = 0;
                else if (board.BaseSettings.TotalLaps.HasValue && laps > board.BaseSettings.TotalLaps.GetValueOrDefault() && board.BaseSettings.TotalLaps.HasValue)
                    laps = board.BaseSettings.TotalLaps.Value;

                // The value is written even when clamping left it equal, so a board whose Laps was
                // null ends at 0 after LapDown.
                board.BaseSettings.Laps = laps;
            }
        }
    }
}
