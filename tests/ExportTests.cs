/*
 * Checks that two records stored with the later one first are exported in time order. Both the
 * comma-separated and the tab-separated text start with a byte order mark, carry the header row
 * and end every row in CRLF.
 */
using System;
using System.IO;
using System.Text;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;
using PelroTix.ResourcesStatisticsPlugin.Models.Exporting.Expoters;
using PelroTix.ResourcesStatisticsPlugin.Models.Exporting.Extractors;
using Xunit;

namespace PelroTix.ResourcesStatisticsPlugin.Tests
{
    public class ExportTests
    {
        [Fact]
        public void ExportsAllRecordsAsCsvAndTsv()
        {
            // Stored out of time order; the export comes in time order.
            var dir = PluginTests.CreateDataDirectory(
                new TimeResourceAmount() { Time = new DateTime(2026, 8, 1, 10, 0, 0), Type = EResourceType.Bauxite, Amount = 250 },
                new TimeResourceAmount() { Time = new DateTime(2026, 8, 1, 9, 5, 3), Type = EResourceType.Fuel, Amount = 100 });
            using (var context = new ResourcesContext(Path.Combine(dir, Plugin.DatabaseFileName)))
            {
                // Encoding.UTF8.GetString keeps the BOM bytes as the character U+FEFF, which is
                // why each expected text starts with it.
                Assert.Equal(
                    "\uFEFF日時,種類,量\r\n2026/08/01 09:05:03,燃料,100\r\n2026/08/01 10:00:00,ボーキサイト,250\r\n",
                    Export(new CsvExpoter(), context));
                Assert.Equal(
                    "\uFEFF日時\t種類\t量\r\n2026/08/01 09:05:03\t燃料\t100\r\n2026/08/01 10:00:00\tボーキサイト\t250\r\n",
                    Export(new CsvExpoter('\t'), context));
            }
        }

        private static string Export(CsvExpoter exporter, ResourcesContext context)
        {
            using (var stream = new MemoryStream())
            {
                // The writer leaves the stream open and flushes when it is disposed, so ToArray
                // sees every byte.
                exporter.Export(stream, new AllInfoExtractor().Extract(context));
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
