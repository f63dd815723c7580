/*
 * Keeps the running displayboards in an observable collection that mirrors the Displayboards list
 * of the loaded configuration. Load builds and starts one board for each settings entry, choosing
 * the board type from the concrete settings type. Add, remove and move operations change both
 * lists together so that their content and order stay aligned. Passings and template field lists
 * are passed on to every board. Load must run before the other methods, because only Load assigns
 * Settings.
 */
using evdaro.Extensions;
using evdaro.Wpf;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Displayboards.AlgeTiming;
using PelvaNorExchange.Displayboards.Custom;
using PelvaNorExchange.Displayboards.Fds;
using PelvaNorExchange.Displayboards.Screens;
using PelvaNorExchange.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace PelvaNorExchange.Displayboards
{
    public class Displayboards : NotifyPropertyChanged
    {
        /// <summary>
        /// Cast with as, so the value is null unless the running WPF application is an App.
        /// </summary>
        internal App Application = System.Windows.Application.Current as App;

        public DisplayboardsSettings Settings { get; set; }

        public Communication.PelvaNor Converter { get; set; }

        public ObservableCollection<Displayboard> Boards { get; set; } = [];

        public Displayboards(Communication.PelvaNor converter)
        {
            Converter = converter;
        }

        internal void Load()
        {
            // Only the running boards are stopped and dropped; their settings stay in the config,
            // which after "Save config as" is the same list that is loaded again below.
            foreach (Displayboard b in Boards)
                b.Dispose();
            // Cleared only after each board has been disposed, so no running board is left outside
            // the collection.
            Boards.Clear();

            // Settings refers to the config's own object, so later add, remove and move calls edit
            // the configuration list directly.
            Settings = Application.AppHelper.Config.Value.Displayboards;

            foreach (DisplayboardSettings bs in Settings.Displayboards)
            {
                Displayboard? b = null;

                // An unrecognised settings subtype throws NotSupportedException, and any boards
                // created earlier in the loop stay in Boards and keep running.
                if (bs is FdsMledDisplayboardSettings fdsmled)
                    b = new FdsMledDisplayboard(this, fdsmled);
                else if (bs is AlgeDlineDisplayboardSettings algedline)
                    b = new AlgeDlineDisplayboard(this, algedline);
                else if (bs is ScreensDisplayboardSettings screens)
                    b = new ScreensDisplayboard(this, screens);
                else if (bs is CustomDisplayboardSettings custom)
                    b = new CustomDisplayboard(this, custom);
                else
                    throw new NotSupportedException();

                if (b != null)
                {
                    Boards.Add(b);
                    // Each board is started after it has been added, one at a time, in config
                    // order.
                    b.Start();
                }
            }
        }

        internal void AddPassing(PelvaNorPassing passing)
        {
            // ToList iterates over a copy, so boards added or removed during the calls do not
            // break the enumeration.
            Boards.ToList().ForEach(b => b.AddPassing(passing));
        }

        internal void AddBoard(Displayboard db)
        {
            Boards.Add(db);
            // The board and its settings are appended to the ends of both lists, which keeps equal
            // positions matching.
            Settings.Displayboards.Add(db.BaseSettings);

            db.Start();
        }

        internal void RemoveBoard(Displayboard db)
        {
            // The board is disposed before it is removed from both lists.
            db.Dispose();

            Boards.Remove(db);
            Settings.Displayboards.Remove(db.BaseSettings);
        }

        internal void AddTemplateFields(List<string> fields)
        {
            foreach (Displayboard b in Boards)
                b.AddTemplateFields(fields);
        }

        internal void MoveUp(Displayboard db)
        {
            int idx = Boards.IndexOf(db);

            // An index of 0 (already first) or -1 (not found) leaves both lists as they are.
            if (idx > 0)
            {
                Boards.Move(idx, idx - 1);
                // The flag is true when moving up and false when moving down.
                Settings.Displayboards.Move(db.BaseSettings, true);
            }
        }

        internal void MoveDown(Displayboard db)
        {
            int idx = Boards.IndexOf(db);

            // A board at the last index is not moved.
            if (idx < Boards.Count - 1)
            {
                Boards.Move(idx, idx + 1);
                Settings.Displayboards.Move(db.BaseSettings, false);
            }
        }
    }
}
