/*
 * Checks the rules and error paths that the ribbon jobs rest on. Without the converter there is no
 * ribbon XML. An alias wins over a built-in id, and an unknown id leaves the format and the
 * settings file untouched. Customer menu entries are escaped, and SaveAddinSetting merges into the
 * file. A pane that fails to load unpresses its button. Protected view and a running wizard
 * disable controls, the export-area controls are enabled by a fixed table, and SettingsReader
 * falls back to defaults. Tests that change shared state (the converter file, the alias list on
 * SettingsReader.Instance, or the settings file) restore it in finally.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AddinRibbon.Example;
using Newtonsoft.Json.Linq;
using Xunit;
using static AddinRibbon.Tests.TestSetup;

namespace AddinRibbon.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RibbonRuleTests
    {
        [Fact]
        public void GivesNoRibbonWithoutTheConverter()
        {
            // The script is read before the delete so that finally can reinstall it. While the
            // converter file is missing, GetCustomUI answers null.
            string StandIn = File.ReadAllText(Ribbon.BrewerConverterExe);
            File.Delete(Ribbon.BrewerConverterExe);
            try
            {
                Assert.Null(new WordHostAddIn().Ribbon.GetCustomUI(""));
            }
            finally
            {
                InstallConverter(StandIn);
            }
        }

        [Fact]
        public void AnAliasWinsOverABuiltInIdAndAnUnknownIdChangesNothing()
        {
            // The alias takes a built-in looking id and is added to the shared Instance list, so
            // later Start calls see it until finally removes it.
            InvoiceAlias Alias = new InvoiceAlias { Id = "einvoiceZ10B", Name = "Z customer", Format = EInvoiceFormat.FatturaPA };
            SettingsReader.Instance.InvoiceAliases.Add(Alias);
            try
            {
                (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();

                Office.Click("einvoiceZ10B");
                Assert.Equal(EInvoiceFormat.FatturaPA, AddIn.Format);
                Assert.Equal("Z customer", (string)Setting("SelectedInvoice"));
                Assert.Contains("einvoiceZ10B", Office.Invalidated);

                string Saved = File.ReadAllText(SettingsReader.GlobalPath);
                // An id that matches no alias and no format changes neither the format nor any
                // byte of the settings file.
                AddIn.Ribbon.OnEInvoiceAction(Control("unknownCustomer"));
                Assert.Equal(EInvoiceFormat.FatturaPA, AddIn.Format);
                Assert.Equal(Saved, File.ReadAllText(SettingsReader.GlobalPath));
                Assert.NotNull(AddIn.Ribbon.GetEInvoiceImage(Control("einvoiceZ10B")));
                // The mark follows the alias, so einvoiceFPA stays unmarked even though its format
                // is the current one.
                Assert.Null(AddIn.Ribbon.GetEInvoiceImage(Control("einvoiceFPA")));
            }
            finally
            {
                SettingsReader.Instance.InvoiceAliases.Remove(Alias);
            }
        }

        [Fact]
        public void TheCustomersMenuEscapesItsEntries()
        {
            string Menu = Start<ExcelHostAddIn>().AddIn.Ribbon.GetCustomCustomers(Control("customCustomers"));

            // The menu XML escapes quotes, ampersands and angle brackets in the alias name.
            // Parsing the XML gives back the raw name as the label of its single entry. A new
            // PowerPoint add-in answers an empty string instead of a menu.
            Assert.Contains("label=\"A &quot;&amp;&quot; &lt;B&gt;\"", Menu);
            Assert.Equal(AliasName, (string)XElement.Parse(Menu).Elements().Single().Attribute("label"));
            Assert.Equal("", new PowerPointHostAddIn().Ribbon.GetCustomCustomers(Control("customCustomers")));
        }

        [Fact]
        public void SavingASettingKeepsTheOtherKeysAndReplacesAnAddinThatIsNoObject()
        {
            string Saved = File.ReadAllText(SettingsReader.GlobalPath);
            try
            {
                // "Addin" is a number here, not an object. The two saves replace it with an object
                // holding both keys, and "Other" is left as it was. DeepEquals ignores key order
                // and whitespace.
                File.WriteAllText(SettingsReader.GlobalPath, "{\"Other\": 1, \"Addin\": 5}");
                Ribbon.SaveAddinSetting("AddinForms", true);
                Ribbon.SaveAddinSetting("PaymentTypeCode", 30);

                Assert.True(JToken.DeepEquals(JObject.Parse("{\"Other\": 1, \"Addin\": {\"AddinForms\": true, \"PaymentTypeCode\": 30}}"), JObject.Parse(File.ReadAllText(SettingsReader.GlobalPath))));
            }
            finally
            {
                File.WriteAllText(SettingsReader.GlobalPath, Saved);
            }
        }

        [Fact]
        public void APaneThatFailsToLoadUnpressesTheViewButton()
        {
            (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();
            // The pane starts visible but fails to load when shown. The click must leave the
            // button unpressed and invalidated, and must report no error to Office.
            AddIn.PaneVisible = true;
            AddIn.PaneFails = true;

            Office.Click("viewEInvoiceWizardButton");

            Assert.False(AddIn.Ribbon.GetEInvoicePress(Control("viewEInvoiceWizardButton")));
            Assert.Contains("viewEInvoiceWizardButton", Office.Invalidated);
            Assert.Empty(Office.Errors);
        }

        /// <summary>
        /// Hiding the pane stops a running wizard only outside protected view: in the false row the
        /// wizard ends, and in the true row it keeps running.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void HidingThePaneCancelsARunningWizardOutsideProtectedView(bool ProtectedView, bool StillRunning)
        {
            (ExcelHostAddIn AddIn, Office Office) = Start<ExcelHostAddIn>();
            AddIn.PaneVisible = true;
            AddIn.WizardActive = true;
            AddIn.ProtectedView = ProtectedView;

            AddIn.SetEInvoicePaneVisibility(false);

            Assert.Equal(StillRunning, AddIn.WizardActive);
            Assert.Contains("viewEInvoiceWizardButton", Office.Invalidated);
        }

        [Fact]
        public void ProtectedViewOrARunningWizardDisablesSavingAndTheEInvoiceControls()
        {
            // In protected view, saving and the e-invoice controls are disabled, while
            // fairbrieftButton follows only the mail-merge state. The format button falls back to
            // its plain label.
            WordHostAddIn AddIn = Start<WordHostAddIn>().AddIn;
            AddIn.MailMergeReady = true;
            AddIn.ProtectedView = true;

            foreach (string Id in new[] { "saveButton", "saveUAButton", "saveHybridButton", "einvoiceCreate", "einvoiceExamplesButton", "einvoiceFormatButton", "viewEInvoiceWizardButton" })
            {
                Assert.False(AddIn.Ribbon.GetButtonEnabled(Control(Id)), Id);
            }
            Assert.True(AddIn.Ribbon.GetButtonEnabled(Control("fairbrieftButton")));
            Assert.Equal("E-invoice format", AddIn.Ribbon.GetButtonLabel(Control("einvoiceFormatButton")));

            // A running wizard without protected view leaves saving enabled but disables the
            // format button, and pressing the view button does not show the pane.
            AddIn.ProtectedView = false;
            AddIn.WizardActive = true;
            Assert.True(AddIn.Ribbon.GetButtonEnabled(Control("saveButton")));
            Assert.False(AddIn.Ribbon.GetButtonEnabled(Control("einvoiceFormatButton")));
            AddIn.Ribbon.ViewEInvoicePress(Control("viewEInvoiceWizardButton"), true);
            Assert.False(AddIn.PaneVisible);
        }

        /// <summary>
        /// An empty area enables only the two selection controls, and any area enables all six. An
        /// area on another sheet drops addExportArea, and protected view disables everything.
        /// </summary>
        [Theory]
        [InlineData("", false, false, "selectAreaButton sheetBookMenu")]
        [InlineData("A1", false, false, "selectAreaButton sheetBookMenu addExportArea clearExportArea showExportArea selectedExportArea")]
        [InlineData("A1", true, false, "selectAreaButton sheetBookMenu clearExportArea showExportArea selectedExportArea")]
        [InlineData("A1", false, true, "")]
        public void EnablesTheExportAreaControlsByTheirRules(string ExportArea, bool OnOtherSheet, bool ProtectedView, string Enabled)
        {
            ExcelHostAddIn AddIn = Start<ExcelHostAddIn>().AddIn;
            AddIn.ExportArea = ExportArea;
            AddIn.ExportAreaOnOtherSheet = OnOtherSheet;
            AddIn.ProtectedView = ProtectedView;

            string[] Ids = { "selectAreaButton", "sheetBookMenu", "addExportArea", "clearExportArea", "showExportArea", "selectedExportArea" };

            // The enabled ids are joined in the fixed order of Ids, so each row compares as a
            // single string.
            Assert.Equal(Enabled, string.Join(" ", Ids.Where(Id => AddIn.Ribbon.GetButtonEnabled(Control(Id)))));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("{\"Addin\": ")]
        [InlineData("{\"Addin\": [true]}")]
        public void SettingsReaderGivesTheDefaultsForAMissingOrBrokenFile(string Content)
        {
            // A null row writes no file. The other rows hold cut-off JSON or an Addin that is an
            // array.
            string FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            if (Content != null)
            {
                File.WriteAllText(FilePath, Content);
            }

            SettingsReader Settings = new SettingsReader(FilePath);
            // The file is deleted right after construction, so the asserts see only what the
            // constructor read.
            File.Delete(FilePath);

            Assert.False(Settings.AddinForms || Settings.AddinEInvoice || Settings.AddinPresentationMode || Settings.ViewEInvoiceWizard);
            Assert.True(Settings.ViewPdfUaButton);
            Assert.Equal(58, Settings.PaymentTypeCode);
            Assert.Equal("", Settings.SelectedInvoice);
            Assert.Empty(Settings.InvoiceAliases);
        }
    }
}
