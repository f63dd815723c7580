/*
 * Reads a comma-separated photofinish export line by line. Lines whose first field starts with a
 * quote are skipped; the first other line is the header, whose fourth column becomes the title.
 * Each later line gives place from column 0, bib from column 1 and time from column 6, and that
 * time fills both Time and Runtime.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using evdaro.Competition;
using evdaro.Extensions;

namespace PelvaNorExchange.PhotofinishSync
{
    class PhotofinishParserMobileTiming : IPhotofinishParser
    {
        public async Task<PhotofinishBaseModel> Parse(string filename)
        {
            var lines = await System.IO.File.ReadAllLinesAsync(filename);
            var model = new PhotofinishFileModel
            {
                Filename = filename,
                UpdatedAt = DateTime.Now,
            };
            var isHeaderLine = true;
            foreach (var lineWithComma in lines)
            {
                // A plain split, so commas inside quoted fields also split.
                var line = lineWithComma.Split(new[] { "," }, StringSplitOptions.None);
                if (line[0].StartsWith("\""))
                    continue;
                if (isHeaderLine)
                {
                    model.Title = line.Skip(3).FirstOrDefault() ?? "No Title";
                    isHeaderLine = false;
                    continue;
                }

                // Skip and FirstOrDefault give null for short lines instead of throwing; an
                // unparsable place leaves 0.
                int.TryParse(line.Skip(0).FirstOrDefault(), out int place);
                var bib = line.Skip(1).FirstOrDefault();
                var time = Time.Parse(line.Skip(6).FirstOrDefault());
                // In demo mode (not in test-fit mode) each time is shifted by 1-10 s, so demo
                // results can't be used in earnest.
                if (((App)System.Windows.Application.Current).License.IsDemoMode && !((App)System.Windows.Application.Current).License.IsTestfitMode)
                    time = time.AddSeconds(RandomExtensions.Get(1, 10));
                var item = new PhotofinishResult
                {
                    Rank = place,
                    Bib = Bib.FromString(bib),
                    Time = time,
                    Runtime = time,
                };
                // As in the Lynx parser, a positive offset is added only when the bib parses, so
                // bib 12 with offset 100 becomes 112; rows are not dropped here for a zero time.
                if (((App)System.Windows.Application.Current).AppHelper.Config.Value.Converter.BibOffset is { } bo && bo > 0 &&
                    Bib.FromString(bib) is { } _bib)
                    item.Bib.BibInteger += bo;
                model.Results.Add(item);
            }
            return model;
        }

    }
}
