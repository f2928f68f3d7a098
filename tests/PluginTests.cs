/*
 * Drives Plugin end to end, each test against its own temporary data folder and with a null
 * dispatcher. The tests check that reported amounts survive a restart in time order and that
 * stored history seeds one chart line per type. They also check that live amounts reach the right
 * line, that axis bounds follow the amounts after a delay, and that hiding a type removes its line
 * and persists in settings.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using OxyPlot;
using OxyPlot.Axes;
using PelroTix.ResourcesStatisticsPlugin;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;
using Xunit;

// Plugin sets the static UpdateUtil.Settings, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelroTix.ResourcesStatisticsPlugin.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// Makes a new data folder whose record file already holds the history.
        /// </summary>
        internal static string CreateDataDirectory(params TimeResourceAmount[] history)
        {
            // A new GUID folder for each call keeps tests from sharing a record file or a settings
            // file; "N" formats the GUID as 32 hex digits without dashes.
            var dir = Path.Combine(Path.GetTempPath(), "ResourcesStatisticsPluginTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The context is disposed before returning, so the file is closed by the time a Plugin
            // opens it.
            using (var context = new ResourcesContext(Path.Combine(dir, Plugin.DatabaseFileName)))
            {
                foreach (var amount in history)
                {
                    context.Add(amount);
                }
            }

            return dir;
        }

        private static IEnumerable<double> PointsOf(Plugin plugin, EResourceType type)
        {
            // Single throws unless exactly one series has the type, so this also checks that no
            // type appears twice.
            return plugin.ViewModel.ChartVm.Serieses.Single(x => x.Type == type).Series.Points.Select(p => p.Y);
        }

        [Fact]
        public void ReportedAmountsComeBackAfterRestartInTimeOrder()
        {
            var dir = CreateDataDirectory();
            using (var plugin = new Plugin(dir, null))
            {
                plugin.UpdateAmount(EResourceType.Fuel, 100);
                plugin.UpdateAmount(EResourceType.Steel, 200);
                plugin.UpdateAmount(EResourceType.Fuel, 150);
            }

            // Dispose has saved and closed everything, so this second context reads what the calls
            // above wrote.
            using (var context = new ResourcesContext(Path.Combine(dir, Plugin.DatabaseFileName)))
            {
                var amounts = context.GetAll();
                // Consecutive calls can share a DateTime.Now value; the Id tie-break in GetAll
                // still returns Fuel, Steel, Fuel in call order.
                Assert.Equal(new[] { EResourceType.Fuel, EResourceType.Steel, EResourceType.Fuel }, amounts.Select(x => x.Type).ToArray());
                Assert.Equal(new[] { 100, 200, 150 }, amounts.Select(x => x.Amount));
                Assert.Equal(amounts.Select(x => x.Time).OrderBy(x => x), amounts.Select(x => x.Time));
            }
        }

        [Fact]
        public void HistoryBecomesSixLines()
        {
            var time = new DateTime(2026, 8, 1, 9, 0, 0);
            // Range 1 to 6 casts to each defined type in enum order, all at the same time, with
            // amounts from 10 to 60.
            var dir = CreateDataDirectory(
                Enumerable.Range(1, 6).Select(x => new TimeResourceAmount() { Time = time, Type = (EResourceType)x, Amount = x * 10 }).ToArray());
            using (var plugin = new Plugin(dir, null))
            {
                var lines = plugin.ViewModel.ChartVm.PlotModel.Series.Cast<OxyPlot.Series.LineSeries>().ToList();
                // The test expects one line per type, titled by GetName and in enum order, each
                // holding its single stored point.
                Assert.Equal(new[] { "燃料", "弾薬", "鋼材", "ボーキサイト", "高速建造材", "高速修復材" }, lines.Select(x => x.Title));
                Assert.Equal(new[] { 10.0, 20, 30, 40, 50, 60 }, lines.Select(x => x.Points.Single().Y));
            }
        }

        [Fact]
        public void NewAmountReachesItsLineAndUnknownTypeIsDropped()
        {
            using (var plugin = new Plugin(CreateDataDirectory(), null))
            {
                plugin.UpdateAmount(EResourceType.Steel, 1200);
                // 7 is not a defined type: UpdateAmount still stores it, but the test expects no
                // chart point for it, leaving one point in total.
                plugin.UpdateAmount((EResourceType)7, 500);

                // With no dispatcher, the test expects the point to be present right after the
                // call, without waiting.
                Assert.Equal(new[] { 1200.0 }, PointsOf(plugin, EResourceType.Steel));
                Assert.Equal(1, plugin.ViewModel.ChartVm.Serieses.Sum(x => x.Series.Points.Count));
            }
        }

        [Fact]
        public void ThrottledRescaleSetsBounds()
        {
            // The history lies in the future, so the amount reported now is neither the latest
            // point nor outside the amounts' range.
            var history = Enumerable.Range(1, 6).SelectMany(x => new[]
            {
                new TimeResourceAmount() { Time = new DateTime(2100, 1, 1, 6, 0, 0), Type = (EResourceType)x, Amount = 1000 },
                new TimeResourceAmount() { Time = new DateTime(2100, 1, 1, 20, 0, 0), Type = (EResourceType)x, Amount = 3000 }
            });
            using (var plugin = new Plugin(CreateDataDirectory(history.ToArray()), null))
            {
                // No view is attached to the model, so the test calls Update once itself before
                // reporting an amount.
                var model = plugin.ViewModel.ChartVm.PlotModel;
                ((IPlotModel)model).Update(true);

                plugin.UpdateAmount(EResourceType.Fuel, 2000);

                // The bounds are set later, so the test polls for up to five seconds until the
                // value axis minimum stops being NaN. The expected time axis runs from 12 hours
                // before the latest point, 20:00, to 5 minutes after it. The values 1000 to 3000
                // are padded by 5% of their 2000 range, giving 900 and 3100.
                Assert.True(SpinWait.SpinUntil(() => !double.IsNaN(model.Axes[1].Minimum), 5000));
                Assert.Equal(DateTimeAxis.ToDouble(new DateTime(2100, 1, 1, 8, 0, 0)), model.Axes[0].Minimum);
                Assert.Equal(DateTimeAxis.ToDouble(new DateTime(2100, 1, 1, 20, 5, 0)), model.Axes[0].Maximum);
                Assert.Equal(900, model.Axes[1].Minimum, 6);
                Assert.Equal(3100, model.Axes[1].Maximum, 6);

                // A later amount above the range widens the value axis with no data update from a view.
                plugin.UpdateAmount(EResourceType.Steel, 4000);

                Assert.True(SpinWait.SpinUntil(() => model.Axes[1].Maximum > 3100, 5000));
                // Now the amounts run from 1000 to 4000, and 5% of the 3000 range is 150, giving
                // 850 and 4150.
                Assert.Equal(850, model.Axes[1].Minimum, 6);
                Assert.Equal(4150, model.Axes[1].Maximum, 6);
            }
        }

        [Fact]
        public void HidingTypeTakesItsLineOffAndSurvivesRestart()
        {
            var dir = CreateDataDirectory();
            using (var plugin = new Plugin(dir, null))
            {
                // Index 2 is Steel because the visibility settings follow enum order.
                var steel = plugin.ViewModel.SettingsVm.VisibilitySettings[2];
                var settings = plugin.ViewModel.SettingsVm.Settings;
                // The test expects this to flip the Settings entry and to remove the line at once,
                // leaving five.
                steel.IsVisible = false;

                Assert.False(settings.GetIsGraphShown(EResourceType.Steel));
                Assert.Equal(5, plugin.ViewModel.ChartVm.PlotModel.Series.Count);
                Assert.DoesNotContain(plugin.ViewModel.ChartVm.PlotModel.Series, x => x.Title == "鋼材");

                // Changing Settings directly is expected to flow back to the visibility item and
                // restore the sixth line.
                settings.SetIsGraphShown(EResourceType.Steel, true);
                Assert.True(steel.IsVisible);
                Assert.Equal(6, plugin.ViewModel.ChartVm.PlotModel.Series.Count);

                // Steel is hidden again so that the Dispose below saves it as false.
                steel.IsVisible = false;
            }

            using (var plugin = new Plugin(dir, null))
            {
                // The new plugin loads settings.xml from the same folder, so Steel starts hidden.
                Assert.False(plugin.ViewModel.SettingsVm.VisibilitySettings[2].IsVisible);
                Assert.Equal(5, plugin.ViewModel.ChartVm.PlotModel.Series.Count);
            }
        }
    }
}
