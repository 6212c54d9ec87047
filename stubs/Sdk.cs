// Stand-in for the SSM plug-in SDK, which only the SSM host program ships: the types that HeatmapPlugin uses,
// with a heatmap service that computes its periods from the request instead of asking a server.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Forms;
using Alredor.Ssm.Common.Types;
using Alredor.Ssm.Common.Types.Events;
using Alredor.Ssm.Common.Types.ManageData;
using Alredor.Ssm.Common.Types.Media;
using Alredor.Ssm.Common.Types.Units;

namespace Alredor.Ssm.Common.Types
{
    public enum RES_CODE { RES_SUCCESS, RES_IS_MAKING_HEATMAP }
}

namespace Alredor.Ssm.Common.Types.ManageData
{
    public enum HEATMAP_CATEGORY { HEATMAP_MOTION }
}

namespace Alredor.Ssm.Common.Types.Events
{
    public class SsmEvent { }
}

namespace Alredor.Ssm.Common.Types.Media
{
    public class SsmMedia { }
}

namespace Alredor.Ssm.Common.Types.Units
{
    public class SsmUnit
    {
        public string UnitId { get; set; }
        public string Name { get; set; }
    }

    public class SsmCamera : SsmUnit { }
}

namespace Alredor.Ssm.Sdk.Extension
{
    public class PluginEventArgs : EventArgs { }
    public class PluginCancelEventArgs : System.ComponentModel.CancelEventArgs { }

    public class PluginVendor
    {
        public string Name, Company, Email, Contact, Url;
    }

    public class PluginDescriptor
    {
        public PluginDescriptor(string name, Version version, PluginVendor vendor, string description)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [InheritedExport]
    public abstract class Plugin : UserControl
    {
        public event EventHandler<PluginCancelEventArgs> BeforePluginStart, BeforePluginStop;
        public event EventHandler<PluginEventArgs> PluginStarted, PluginStopped;

        public abstract PluginDescriptor Descriptor { get; }
        protected abstract void StartPlugin();
        protected abstract void StopPlugin();
        protected abstract void OnEventReceived(SsmEvent ssmEvent);
        protected abstract void OnMediaReceived(SsmMedia ssmMedia);
        protected abstract void OnSsmUnitSelected(SsmUnit ssmUnit);
        public abstract void SetData(string id, string password, string ip, string port, string customizingText);

        public void Start() { Run(BeforePluginStart, StartPlugin, PluginStarted); }
        public void Stop() { Run(BeforePluginStop, StopPlugin, PluginStopped); }
        public void SelectUnit(SsmUnit ssmUnit) { OnSsmUnitSelected(ssmUnit); }

        private void Run(EventHandler<PluginCancelEventArgs> before, Action action, EventHandler<PluginEventArgs> after)
        {
            PluginCancelEventArgs e = new PluginCancelEventArgs();
            before?.Invoke(this, e);
            if (e.Cancel)
                return;
            action();
            after?.Invoke(this, new PluginEventArgs());
        }
    }
}

namespace Alredor.Ssm.Sdk.Extension.Services
{
    public class ExtensionDataService
    {
        public CultureInfo GetCurrentLanguage() { return CultureInfo.CurrentUICulture; }
    }

    public class ExtensionMediaService
    {
        private DateTime start, end;
        private int calls;

        public RES_CODE RequestHeatmap(string unitId, DateTime start, DateTime end, HEATMAP_CATEGORY category)
        {
            this.start = start;
            this.end = end;
            calls = 0;
            return RES_CODE.RES_SUCCESS;
        }

        public RES_CODE GetHeatmapResult(ref int[,] colors, ref List<DateTime> startTimes, ref List<DateTime> endTimes)
        {
            if (++calls <= 2)
                return RES_CODE.RES_IS_MAKING_HEATMAP;
            startTimes = new List<DateTime>();
            endTimes = new List<DateTime>();
            for (DateTime t = start; t < end; t = t.AddHours(1))
            {
                startTimes.Add(t);
                endTimes.Add(t.AddHours(1) < end ? t.AddHours(1).AddSeconds(-1) : end);
            }
            return RES_CODE.RES_SUCCESS;
        }
    }
}
