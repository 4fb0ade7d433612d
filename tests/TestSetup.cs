using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AddinRibbon.Example;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AddinRibbon.Tests
{
    /// <summary>
    /// Before any test: the settings file in a temporary folder, with the e-invoice group and one
    /// customer alias shown and the presentation mode on, and the converter stand-in where Ribbon
    /// looks for it.
    /// </summary>
    internal static class TestSetup
    {
        public const string AliasName = "A \"&\" <B>";

        [ModuleInitializer]
        public static void Install()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsReader.GlobalPath));
            File.WriteAllText(SettingsReader.GlobalPath, new JObject(new JProperty("Addin", new JObject(
                new JProperty("ViewEInvoiceWizard", true),
                new JProperty("AddinPresentationMode", true),
                new JProperty("InvoiceAliases", new JArray(new JObject(new JProperty("Id", "customerA"), new JProperty("Name", AliasName), new JProperty("Format", 5)))))))
                .ToString());
            TestSetup.InstallConverter(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, Path.GetFileName(Ribbon.BrewerConverterExe))));
        }

        public static void InstallConverter(string Script)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Ribbon.BrewerConverterExe)));
            File.WriteAllText(Ribbon.BrewerConverterExe, Script);
            File.SetUnixFileMode(Ribbon.BrewerConverterExe, (UnixFileMode)Convert.ToInt32("755", 8));
        }

        /// <summary>
        /// The host add-in of type T, with its Ribbon loaded by Office.
        /// </summary>
        public static (T AddIn, Office Office) Start<T>() where T : HostAddIn, new()
        {
            T AddIn = new T();
            return (AddIn, new Office(AddIn.Ribbon, AddIn is WordHostAddIn));
        }

        public static JToken Setting(string Key)
        {
            return JObject.Parse(File.ReadAllText(SettingsReader.GlobalPath))["Addin"][Key];
        }

        public static RibbonControl Control(string Id)
        {
            return new RibbonControl(Id);
        }

        /// <summary>
        /// Each placeholder image has a colour of its own.
        /// </summary>
        public static bool IsImage(this Ribbon Ribbon, Bitmap Image, string Name)
        {
            return Image.GetPixel(0, 0) == Ribbon.Manager.GetBitmap(Name).GetPixel(0, 0);
        }

        public static bool Shows(this Office Office, string Id)
        {
            return Office.Show().Any(Line => Line.Contains(" " + Id + ":"));
        }
    }
}
