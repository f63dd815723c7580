/*
 * Reads a Lynx-style XML results file into a photofinish model. ParseXml looks at top-level
 * elements named IResultsFile, treats the first child as the result list, and turns each child
 * element's attributes into a result. Each result then goes through, in order, a demo-mode time
 * shift, a bib offset, a fallback from elapsed time to race run time, and a filter that drops rows
 * with no positive time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using evdaro.Competition;
using evdaro.Extensions;

namespace PelvaNorExchange.PhotofinishSync
{
    class PhotofinishParserLynx : IPhotofinishParser
    {
        public async Task<PhotofinishBaseModel> Parse(string filename)
        {
            var model = new PhotofinishFileModel
            {
                Filename = filename,
                UpdatedAt = DateTime.Now,
            };
            ParseXml(System.IO.File.ReadAllText(filename), model.Results);
            return model;
        }

        internal static void ParseXml(string xml, IList<PhotofinishResult> results)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            foreach (var childNode in xmlDoc.ChildNodes)
            {
                if (childNode is not XmlElement root)
                    continue;
                if (root.Name != "IResultsFile")
                    continue;
                var infoList = root.FirstChild as XmlElement;
                foreach (var infoNode in infoList.ChildNodes)
                {
                    var infoData = infoNode as XmlElement;
                    var item = new PhotofinishResult
                    {
                        Rank =
                            GetRank(infoData.GetAttribute("ResultRank")),
                        Bib = Bib.FromString(infoData.GetAttribute("Bib")),
                        Time = Time.Parse(infoData.GetAttribute("ElapsedTime")),
                        Runtime = Time.Parse(infoData.GetAttribute("RaceRunTime")),
                    };
                    // In demo mode (not in test-fit mode) each time is shifted by 1-10 s, so demo
                    // results can't be used in earnest.
                    if (((App)System.Windows.Application.Current).License.IsDemoMode && !((App)System.Windows.Application.Current).License.IsTestfitMode)
                        item.Time = item.Time.AddSeconds(RandomExtensions.Get(1, 10));
                    // A positive offset is added only to bibs that parsed, so bib 7 with offset
                    // 1000 becomes 1007.
                    if (((App)System.Windows.Application.Current).AppHelper.Config.Value.Converter.BibOffset is { } bo && bo > 0 && item.Bib != null)
                        item.Bib.BibInteger += bo;
                    // This runs after the demo shift, so a substituted run time is not shifted.
                    if (item.Time == null || item.Time.Value == 0)
                        item.Time = item.Runtime;
                    // Null times compare as not greater than zero, so a row is kept when either
                    // time is positive.
                    if (!(item.Time?.Value > 0) && !(item.Runtime?.Value > 0))
                        continue;
                    results.Add(item);
                }
            }
        }

        /// <summary>
        /// Non-numeric or empty rank text gives rank 0.
        /// </summary>
        private static int GetRank(string rankString)
        {
            if (int.TryParse(rankString, out int rank))
                return rank;
            return 0;
        }
    }
}
