/*
 * A sample plugin that announces each lifecycle stage in message boxes and, when a camera unit is
 * selected, lists the time spans of the previous day's motion heatmap. The constructor hooks the
 * lifecycle events and places a list view on the plugin's own control surface. Selecting a camera
 * starts a heatmap request through the imported media service. A background thread then polls for
 * the result and hands the list update back to the UI thread.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel.Composition;
using Alredor.Ssm.Sdk.Extension;
using Alredor.Ssm.Sdk.Extension.Services;
using Alredor.Ssm.Common.Types.ManageData;
using Alredor.Ssm.Common.Types;
using Alredor.Ssm.Common.Types.Units;
using Alredor.Ssm.Common.Types.Media;

using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Alredor.Ssm.Common.Types.Events;


namespace Alredor.Ssm.Sdk.Samples.HeatmapPlugin
{        
    public class HeatmapPlugin : Plugin
    {
        /// <summary>
        /// Filled in by MEF composition rather than by this class; both services are used only
        /// after the plugin is composed and running.
        /// </summary>
        [Import]
        private ExtensionMediaService MediaService;
        [Import]
        private ExtensionDataService DataService;

        private ListView heatmapList = new ListView();

        /// <summary>
        /// Wires the four lifecycle events to message-box handlers and sets up a fixed 400 by 400
        /// details-view list at (100, 100) inside the plugin control.
        /// </summary>
        public HeatmapPlugin()
        {
            BeforePluginStart += new EventHandler<PluginCancelEventArgs>(HeatmapPlugin_BeforePluginStart);            
            PluginStarted += new EventHandler<PluginEventArgs>(HeatmapPlugin_PluginStarted);
            BeforePluginStop += new EventHandler<PluginCancelEventArgs>(HeatmapPlugin_BeforePluginStop);            
            PluginStopped += new EventHandler<PluginEventArgs>(HeatmapPlugin_PluginStopped);

            heatmapList.Location = new Point(100, 100);
            heatmapList.Width = 400;
            heatmapList.Height = 400;
            heatmapList.View = View.Details;

            this.Controls.Add(heatmapList);

        }

        private void HeatmapPlugin_PluginStopped(object sender, PluginEventArgs e)
        {
            MessageBox.Show(string.Format("After Plugin Stop: {0}", Descriptor.Name));
        }

        private void HeatmapPlugin_BeforePluginStop(object sender, PluginCancelEventArgs e)
        {
            MessageBox.Show(string.Format("Before Plugin Stop: {0}", Descriptor.Name));
        }

        private void HeatmapPlugin_PluginStarted(object sender, PluginEventArgs e)
        {
            MessageBox.Show(string.Format("After Plugin Start: {0}", Descriptor.Name));
            // Reads the language setting through the imported data service, which must already be
            // composed by the time the start event fires.
            MessageBox.Show(string.Format("Current Language Setting: {0}", DataService.GetCurrentLanguage().ToString()));
        }

        private void HeatmapPlugin_BeforePluginStart(object sender, PluginCancelEventArgs e)
        {
            MessageBox.Show("This plugin is a sample for PlugIn SDK.");
            MessageBox.Show(string.Format("Before Plugin Start: {0}", Descriptor.Name));
        }

        /// <summary>
        /// Builds a fresh descriptor on every read, so each message that shows the name constructs
        /// a new vendor and descriptor object.
        /// </summary>
        public override PluginDescriptor Descriptor
        {
            get {                
                PluginVendor pluginVendor = new PluginVendor()
                {
                    Name = "Example Vendor Co. Ltd",
                    Company = "Example Vendor Co. Ltd",
                    Email = string.Empty,
                    Contact = "000-0000-0000",
                    Url = "http://vendor.example/"
                };

                return new PluginDescriptor(
                    name: "HeatmapPlugin",
                    version: new Version("1.0"),
                    vendor: pluginVendor,
                    description: "Heatmap Sample Plugin For SSM Plugin SDK"
                );
            }
        }

        protected override void StartPlugin()
        {
            MessageBox.Show(string.Format("{0} is Started!!", Descriptor.Name));
        }

        protected override void StopPlugin()
        {
            MessageBox.Show(string.Format("{0} is Stoped!!", Descriptor.Name));
        }

        protected override void OnEventReceived(SsmEvent ssmEvent)
        {
            
        }

        public override void SetData(string id, string password, string ip, string port, string customizingText)
        {
        }

        protected override void OnMediaReceived(SsmMedia ssmMedia)
        {            
        }

        protected override void OnSsmUnitSelected(SsmUnit ssmUnit)
        {
            // Exact type comparison, so only units whose runtime type is SsmCamera itself qualify,
            // not subclasses.
            if (ssmUnit.GetType() == typeof(SsmCamera))
            {
                int[,] colorResult = null;
                List<DateTime> startTimeResults = null;
                List<DateTime> endTimeResults = null;

                
                // Covers all of yesterday: at 15:00 on day D the range is D-1 00:00:00 to D-1
                // 23:59:59, since today's midnight minus one day and minus one second give the two
                // ends.
                if (MediaService.RequestHeatmap(ssmUnit.UnitId, DateTime.Now.Date.AddDays(-1), DateTime.Now.Date.AddSeconds(-1), HEATMAP_CATEGORY.HEATMAP_MOTION) == RES_CODE.RES_SUCCESS)
                {                    
                    (new Thread(() =>
                    {
                        RES_CODE resultCode = RES_CODE.RES_SUCCESS;

                        // Polls every 100 ms for as long as the service reports the heatmap is
                        // still being made; the ref arguments receive the colour grid and the
                        // start and end time lists once it finishes. Running this on a separate
                        // thread keeps the UI responsive while waiting.
                        while ((resultCode = MediaService.GetHeatmapResult(ref colorResult, ref startTimeResults, ref endTimeResults)) == RES_CODE.RES_IS_MAKING_HEATMAP )
                            Thread.Sleep(100);

                        if (resultCode == RES_CODE.RES_SUCCESS)
                        {
                            // List view controls must be changed on the thread that created them,
                            // so the update is queued to the UI thread with BeginInvoke instead of
                            // being done from the worker.
                            this.BeginInvoke(new Action(() =>
                            {
                                heatmapList.BeginUpdate();
                                // Clear removes columns as well as items, which is why both
                                // columns are added again on every refresh.
                                heatmapList.Clear();
                                heatmapList.Columns.Add("start time", 200, HorizontalAlignment.Center);
                                heatmapList.Columns.Add("end time", 200, HorizontalAlignment.Center);
                                // Pairs entries by position, reading the end time at the same
                                // index as each start time.
                                for (int i = 0; i < startTimeResults.Count; i++)
                                {
                                    ListViewItem item = new ListViewItem(startTimeResults[i].ToString());
                                    item.SubItems.Add(endTimeResults[i].ToString());
                                    heatmapList.Items.Add(item);
                                }

                                heatmapList.EndUpdate();
                            }));                            
                        }
                    })).Start();
                }
            }
        }
    }   
}
