using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace PelvaNorExchange.PhotofinishSync
{
    /// <summary>
    /// Reads a zipped photofinish export: every XML entry of the archive is read as a result file
    /// of the XML format, and their results are collected into one model.
    /// </summary>
    class ZipHandler : IPhotofinishParser
    {
        public async Task<PhotofinishBaseModel> Parse(string filename)
        {
            var model = new PhotofinishFileModel
            {
                Filename = filename,
                UpdatedAt = DateTime.Now,
            };
            using (var archive = ZipFile.OpenRead(filename))
            {
                foreach (var entry in archive.Entries)
                {
                    if (!entry.FullName.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
                        continue;
                    using (var reader = new StreamReader(entry.Open()))
                    {
                        PhotofinishParserLynx.ParseXml(await reader.ReadToEndAsync(), model.Results);
                    }
                }
            }
            return model;
        }
    }
}
