/*
 * Describes one list export: the list group and list, contest and result selector to fetch, and
 * the output file name. The Encoded properties escape these values for a URL and are excluded from
 * JSON. GetFilename builds an absolute path from the set's names and its group's extension and
 * directory, and numbers sets in the group whose paths collide.
 */
using evdaro.Extensions;
using evdaro.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace PelvaNorExchange.ListsExporter
{
    [Serializable]
    public class ListsExportSet : NotifyPropertyChanged
    {
        public int Order { get; set; }

        public string Name { get; set; }
        public string ListGroup { get; set; }
        public string ListName { get; set; }
        public string ContestId { get; set; }
        public string ResultSelector { get; set; }
        public string Filename { get; set; }

        /// <summary>
        /// Group and list are joined with "|" before escaping, so "Results" and "Overall" give
        /// "Results%7COverall"; the result is empty unless both parts are present.
        /// </summary>
        [JsonIgnore]
        public string EncodedListName => !ListGroup.IsNullOrEmpty() && !ListName.IsNullOrEmpty()
            ? Uri.EscapeDataString(ListGroup + "|" + ListName)
            : "";

        [JsonIgnore]
        public string EncodedContestIds => !ContestId.IsNullOrEmpty() ? Uri.EscapeDataString(ContestId) : "0";

        [JsonIgnore]
        public string EncodedResultSelector => !ResultSelector.IsNullOrEmpty() ? Uri.EscapeDataString(ResultSelector) : "";

        /// <summary>
        /// Display name for the list. This might be different from the filename.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string s = Name;
                if (s.IsNullOrEmpty())
                {
                    s = ListGroup + " | " + ListName;
                }
                return s;
            }
        }

        /// <summary>
        /// Copies the seven stored properties into a new instance.
        /// </summary>
        internal ListsExportSet Duplicate(ListsExportGroup group)
        {
            return new ListsExportSet
            {
                Order = this.Order,
                Name = this.Name,
                ContestId = this.ContestId,
                Filename = this.Filename,
                ListGroup = this.ListGroup,
                ListName = this.ListName,
                ResultSelector = this.ResultSelector
            };
        }

        /// <summary>
        /// Name source order is Filename, then Name, then ListName plus contest and selector;
        /// ListName "Overall" with ContestId "3" gives "Overall - 3".
        /// </summary>
        internal string GetFilename(ListsExportGroup group, bool checkForDuplicate = true)
        {
            string filename = Filename;
            if (filename.IsNullOrEmpty())
            {
                filename = Name;
            }
            if (filename.IsNullOrEmpty())
            {
                filename = ListName + (ContestId.IsNullOrEmpty() ? "" : " - " + ContestId) + (ResultSelector.IsNullOrEmpty() ? "" : " - " + ResultSelector);
            }
            filename = filename.ToSafeFilename('_');

            string extension = group.GetExtension();
            // The extension is appended only when it is missing, comparing case-insensitively, so
            // "Report.CSV" with ".csv" stays unchanged.
            if (!filename.EndsWith(extension, StringComparison.CurrentCultureIgnoreCase))
            {
                filename += extension;
            }

            // A relative name goes into the group directory, which is created on demand, or into
            // the temp folder when no directory is configured.
            if (!Path.IsPathRooted(filename))
            {
                string directory = group.GetDirectory();
                if (!directory.IsNullOrEmpty())
                {
                    Directory.CreateDirectory(directory);
                    filename = Path.Combine(directory, filename);
                }
                else
                {
                    filename = Path.Combine(Path.GetTempPath(), filename);
                }
            }
            // Each set's path is recomputed with the duplicate check off, which keeps the calls
            // from recursing. When two or more sets share a path, each gets its 1-based position
            // in group.Sets: sets 1 and 2 both at "out\A.csv" become "out\A (1).csv" and "out\A
            // (2).csv".
            if (checkForDuplicate)
            {
                List<ListsExportSet> duplicates = group.Sets.Where(
                    s => s.GetFilename(group, false) == filename).ToList();
                if (duplicates.Count > 1)
                {
                    filename = filename.Substring(0, filename.Length - extension.Length);
                    filename += $" ({duplicates.IndexOf(this) + 1})";
                    filename += extension;
                }
            }
            return filename;
        }
    }
}
