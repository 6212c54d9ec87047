// Stand-in for the SSM host program: loads the plug-in of its own folder with MEF, shows it beside a list of units,
// starts it when shown, stops it when closing and hands it the selected unit.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Forms;
using Alredor.Ssm.Common.Types.Units;
using Alredor.Ssm.Sdk.Extension;
using Alredor.Ssm.Sdk.Extension.Services;

namespace SsmHost
{
    public static class Program
    {
        public static Plugin Load()
        {
            CompositionContainer container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory));
            container.ComposeExportedValue(new ExtensionMediaService());
            container.ComposeExportedValue(new ExtensionDataService());
            return container.GetExportedValue<Plugin>();
        }

        [STAThread]
        public static void Main()
        {
            Plugin plugin = Load();
            plugin.Dock = DockStyle.Fill;
            ListBox units = new ListBox { Dock = DockStyle.Left, DisplayMember = "Name" };
            units.Items.AddRange(new SsmUnit[]
            {
                new SsmCamera { UnitId = "1", Name = "Camera 1" },
                new SsmCamera { UnitId = "2", Name = "Camera 2" },
                new SsmUnit { UnitId = "3", Name = "Recorder" }
            });
            units.SelectedIndexChanged += (s, e) => plugin.SelectUnit((SsmUnit)units.SelectedItem);
            Form form = new Form { Text = plugin.Descriptor.Name, Width = 700, Height = 600 };
            form.Controls.Add(plugin);
            form.Controls.Add(units);
            form.Shown += (s, e) => plugin.Start();
            form.FormClosing += (s, e) => plugin.Stop();
            Application.Run(form);
        }
    }
}
