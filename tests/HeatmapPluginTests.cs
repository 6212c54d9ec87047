/*
 * Loads the plug-in the way the host does and drives it on the test thread, which has no message
 * loop of its own. One test counts the open forms that a timer closes while Start and then Stop
 * run. The other test selects a plain unit and then a camera, pumping messages until the list view
 * fills, and checks the hourly rows that the stub service yields.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Alredor.Ssm.Common.Types.Units;
using Alredor.Ssm.Sdk.Extension;
using SsmHost;
using Xunit;

// One class only: xunit runs classes in parallel, and Mono's WinForms crashes when two threads use it at once.
public class HeatmapPluginTests
{
    [Fact]
    public void StartAndStopShowTheirMessages()
    {
        Plugin plugin = Program.Load();
        bool started = false;
        plugin.PluginStarted += (s, e) => started = true;
        int closed = 0;
        using (Timer timer = new Timer { Interval = 50 })
        {
            timer.Tick += (s, e) =>
            {
                // ToList copies OpenForms before closing, because each Close removes a form from
                // that collection during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Close();
                    closed++;
                }
            };
            timer.Start();
            plugin.Start();
            Assert.Equal(5, closed);
            Assert.True(started);
            plugin.Stop();
            // closed adds up across both calls, so eight means three more forms were closed during
            // Stop.
            Assert.Equal(8, closed);
        }
    }

    [Fact]
    public void SelectingACameraListsYesterdaysHours()
    {
        Plugin plugin = Program.Load();
        plugin.CreateControl();
        ListView list = plugin.Controls.OfType<ListView>().Single();
        plugin.SelectUnit(new SsmUnit());
        // The condition never becomes true, so this waits the full 500 ms, giving a late result
        // time to show.
        Pump(() => false, 500);
        Assert.Empty(list.Items);

        plugin.SelectUnit(new SsmCamera());
        // This waits up to 5 s for the first rows, because the stub service answers "still making"
        // to its first two polls.
        Pump(() => list.Items.Count > 0, 5000);
        DateTime yesterday = DateTime.Today.AddDays(-1);
        Assert.Equal(24, list.Items.Count);
        // The rows step hourly from the request start, so row 0 runs from 00:00:00 to 00:59:59
        // yesterday, and 24 rows mean a whole day.
        Assert.Equal(yesterday.ToString(), list.Items[0].Text);
        Assert.Equal(yesterday.AddHours(1).AddSeconds(-1).ToString(), list.Items[0].SubItems[1].Text);
        Assert.Equal(new[] { "start time", "end time" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
        // Mono's Details view can lay out (and paint) rows only when its columns came before them.
        Assert.True(list.Items[23].Bounds.Top > list.Items[0].Bounds.Top);
    }

    private static void Pump(Func<bool> done, int milliseconds)
    {
        DateTime limit = DateTime.Now.AddMilliseconds(milliseconds);
        // Stops as soon as done holds or the deadline passes, and DoEvents lets timers and posted
        // callbacks run meanwhile.
        while (!done() && DateTime.Now < limit)
            Application.DoEvents();
    }
}
