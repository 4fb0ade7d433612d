/*
 * Drives the Ribbon's callbacks through the Office helper from TestSetup, with one fact or theory
 * per ribbon job, and checks what each job leaves behind: the add-in's state and its Requests
 * list, the Addin section of the settings file read back through Setting, and the controls that
 * Office shows, invalidates or lists in Errors. Each test starts from Start<T>, which builds a new
 * add-in for the chosen host and hands its Ribbon to Office. The settings file is shared by all
 * tests and is not restored here, so a saved setting stays for the tests that run after it. Images
 * are compared by their first pixel through IsImage.
 */
using System;
using System.IO;
using System.Threading;
using AddinRibbon.Example;
using Xunit;
using static AddinRibbon.Tests.TestSetup;

namespace AddinRibbon.Tests
{
    /// <summary>
    /// One test a job, driving the Ribbon's callbacks as Office does.
    /// </summary>
    public class RibbonJobTests
    {
        [Fact]
        public void LoadsTheRibbonAndActivatesItsTab()
        {
            (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();

            // The XML names the tab by the qualified id x:ALVAVEXRibbonTab. After ActivateTab,
            // Office records it as namespace and id joined by a colon. GetCustomUI is asked with
            // an empty ribbon id.
            AddIn.Ribbon.ActivateTab();

            Assert.Contains("idQ=\"x:ALVAVEXRibbonTab\"", AddIn.Ribbon.GetCustomUI(""));
            Assert.Equal("de.alvavex:ALVAVEXRibbonTab", Office.ActiveTab);
        }

        /// <summary>
        /// Each row gives a host, a line that host must show and a control or group id that it must
        /// not show. For example, Excel shows sheetBookMenu but not ContentGroupForms.
        /// </summary>
        [Theory]
        [InlineData("word", "saveUAButton: \"Save as PDF/UA\"", "CreationSettingsGroup")]
        [InlineData("excel", "sheetBookMenu: \"What to export\"", "ContentGroupForms")]
        [InlineData("powerpoint", "embedVideosButton: \"Embed videos\"", "EInvoiceWizardGroup")]
        public void ShowsEachHostItsControls(string Host, string Shown, string Hidden)
        {
            // Any host name other than word or excel starts the PowerPoint add-in.
            Office Office = Host == "word" ? Start<WordHostAddIn>().Office : Host == "excel" ? Start<ExcelHostAddIn>().Office : Start<PowerPointHostAddIn>().Office;

            // Office.Show gives one line per shown control, and the lines are joined so that
            // Contains can search them all at once.
            string Ribbon = string.Join("\n", Office.Show());

            Assert.Empty(Office.Errors);
            Assert.Contains(Shown, Ribbon);
            // Every host shows the save button with this label, tip and image.
            Assert.Contains("saveButton: \"Save as PDF\" tip \"Saves the document as a PDF file.\" image", Ribbon);
            Assert.DoesNotContain(Hidden, Ribbon);
        }

        [Fact]
        public void MinimizesAndRestoresTheGroups()
        {
            Office Office = Start<WordHostAddIn>().Office;

            // Minimizing hides ContentGroupCreation and shows restoreButton. Restoring brings the
            // group back and hides RestoreBrewerGroup again.
            Office.Click("minimizeButton");
            Assert.False(Office.Shows("ContentGroupCreation"));
            Assert.True(Office.Shows("restoreButton"));

            Office.Click("restoreButton");
            Assert.True(Office.Shows("ContentGroupCreation"));
            Assert.False(Office.Shows("RestoreBrewerGroup"));
            Assert.Empty(Office.Errors);
        }

        [Fact]
        public void KeepsTheEInvoiceToggle()
        {
            (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();

            // The toggle writes AddinEInvoice as true to the settings file, and the pressed
            // callback then reports the same value.
            Office.Click("einvoiceCreate");

            Assert.True((bool)Setting("AddinEInvoice"));
            Assert.True(AddIn.Ribbon.RibbonEInvoicesGetPressed(Control("einvoiceCreate")));
        }

        [Fact]
        public void ChoosesAnEInvoiceFormatOrCustomer()
        {
            (ExcelHostAddIn AddIn, Office Office) = Start<ExcelHostAddIn>();

            // Choosing XRechnung 1.2.2 sets the add-in's format, writes 4 as InvoiceType and
            // relabels the format button. It marks both the XRechnung parent and the chosen entry
            // with an image, leaves einvoiceXR200 without one, and invalidates both marked
            // controls.
            Office.Click("einvoiceXR122");

            Assert.Equal(EInvoiceFormat.XRechnung122, AddIn.Format);
            Assert.Equal(4, (int)Setting("InvoiceType"));
            Assert.Equal("XRechnung 1.2.2", AddIn.Ribbon.GetButtonLabel(Control("einvoiceFormatButton")));
            Assert.NotNull(AddIn.Ribbon.GetEInvoiceImage(Control("einvoiceXR")));
            Assert.NotNull(AddIn.Ribbon.GetEInvoiceImage(Control("einvoiceXR122")));
            Assert.Null(AddIn.Ribbon.GetEInvoiceImage(Control("einvoiceXR200")));
            Assert.Contains("einvoiceXR", Office.Invalidated);
            Assert.Contains("einvoiceXR122", Office.Invalidated);

            // customerA is the alias that TestSetup writes to the settings file. Choosing it
            // switches the format, saves the alias name as SelectedInvoice and moves the mark to
            // the customer entry and the customCustomers menu, not to einvoiceXR200.
            Office.Click("customerA");

            Assert.Equal(EInvoiceFormat.XRechnung200, AddIn.Format);
            Assert.Equal(AliasName, (string)Setting("SelectedInvoice"));
            Assert.NotNull(AddIn.Ribbon.GetEInvoiceImage(Control("customerA")));
            Assert.NotNull(AddIn.Ribbon.GetEInvoiceImage(Control("customCustomers")));
            Assert.Null(AddIn.Ribbon.GetEInvoiceImage(Control("einvoiceXR200")));
        }

        [Fact]
        public void OpensEInvoiceExamplesAndDocumentation()
        {
            (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();

            Office.Click("einvoiceExampleXR");
            Office.Click("einvoiceDocuButton");

            // Requests are recorded in click order. The example request names the add-in's format,
            // not the XR button that was clicked.
            Assert.Equal(new[] { "open the example of XRechnung200", "open the e-invoice documentation" }, AddIn.Requests);
        }

        [Fact]
        public void ShowsAndHidesTheEInvoicePane()
        {
            (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();

            // The first click shows the pane, presses the button and invalidates it. The second
            // click unpresses the button.
            Office.Click("viewEInvoiceWizardButton");
            Assert.True(AddIn.PaneVisible);
            Assert.True(AddIn.Ribbon.GetEInvoicePress(Control("viewEInvoiceWizardButton")));
            Assert.Contains("viewEInvoiceWizardButton", Office.Invalidated);

            Office.Click("viewEInvoiceWizardButton");
            Assert.False(AddIn.Ribbon.GetEInvoicePress(Control("viewEInvoiceWizardButton")));
        }

        [Fact]
        public void ConvertsAndAddsFormFields()
        {
            (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();

            Office.Click("formConverterButton");
            foreach (string Id in new[] { "addFormCheckBox", "addFormRadioButton", "addFormEditBox", "addFormSignature" })
            {
                Office.Click(Id);
            }

            Assert.True((bool)Setting("AddinForms"));
            Assert.True(AddIn.Ribbon.RibbonFormFieldsGetPressed(Control("formConverterButton")));
            // The converter toggle saves AddinForms, and each add button records one request in
            // the order it was clicked.
            Assert.Equal(new[] { "add form field CheckBox", "add form field RadioButton", "add form field EditBox", "add form field Signature" }, AddIn.Requests);
        }

        [Fact]
        public void StartsTheGlobalSettingsEditor()
        {
            // The test installs a shell script as the converter. The script writes its arguments
            // to a .part file and then renames it, so the .args file only appears once it is
            // complete.
            string Arguments = Path.GetFullPath(Ribbon.BrewerConverterExe) + ".args";
            string StandIn = File.ReadAllText(Ribbon.BrewerConverterExe);
            InstallConverter("#!/bin/sh\necho \"$@\" > \"" + Arguments + ".part\" && mv \"" + Arguments + ".part\" \"" + Arguments + "\"\n");
            try
            {
                Start<WordHostAddIn>().Office.Click("settingsButton");

                // The test polls up to 100 times at 50 ms, about 5 s in all, so it does not depend
                // on the click waiting for the converter to finish.
                for (int Wait = 0; Wait < 100 && !File.Exists(Arguments); Wait++)
                {
                    Thread.Sleep(50);
                }
                Assert.Equal("--operation=editGlobals", File.ReadAllText(Arguments).Trim());
            }
            finally
            {
                // The test removes the arguments file and reinstalls the converter script it read
                // earlier, so later tests find the converter they expect.
                File.Delete(Arguments);
                InstallConverter(StandIn);
            }
        }

        [Fact]
        public void ChoosesWhatToExport()
        {
            (ExcelHostAddIn AddIn, Office Office) = Start<ExcelHostAddIn>();

            Office.Click("activeWorksheet");

            // Choosing the active worksheet sets the selection and swaps the check images between
            // the two entries. "*" in Invalidated means the whole ribbon was invalidated.
            Assert.Equal(SheetBookMenu.CurrentSheet, AddIn.Selection);
            Assert.True(AddIn.Ribbon.IsImage(AddIn.Ribbon.GetButtonImage(Control("activeWorksheet")), "check_selected"));
            Assert.True(AddIn.Ribbon.IsImage(AddIn.Ribbon.GetButtonImage(Control("wholeWorkbook")), "check_not_selected"));
            Assert.Contains("*", Office.Invalidated);
        }

        [Fact]
        public void DefinesAddsShowsAndClearsTheExportArea()
        {
            (ExcelHostAddIn AddIn, Office Office) = Start<ExcelHostAddIn>();

            Office.Click("defineExportArea");
            Office.Click("addExportArea");
            Office.Click("showExportArea");
            // Define and then add give two ranges joined by ";". Each of the four clicks adds one
            // request.
            Assert.Equal("A1:D20;F1:G5", AddIn.ExportArea);

            Office.Click("clearExportArea");
            Assert.True(AddIn.IsExportAreaEmpty());
            Assert.Equal(4, AddIn.Requests.Count);
        }

        [Fact]
        public void PrintsEachSheetOnOnePage()
        {
            (ExcelHostAddIn AddIn, Office Office) = Start<ExcelHostAddIn>();

            Office.Click("sheetAsOnePageButton");

            Assert.Equal(new[] { "print each sheet on one page" }, AddIn.Requests);
            Assert.True(AddIn.Ribbon.GetSheetAsOnePageGetPressed(Control("sheetAsOnePageButton")));
        }

        [Fact]
        public void KeepsThePresentationModeAndSwitchesItsImageAndTip()
        {
            (PowerPointHostAddIn AddIn, Office Office) = Start<PowerPointHostAddIn>();
            // AddinPresentationMode starts as true from TestSetup, so the button starts pressed.
            // Its tip describes what a click would switch to: a normal document while the mode is
            // on, full screen once it is off.
            Assert.True(AddIn.Ribbon.RibbonPresentationModeGetPressed(Control("presentationModeButton")));
            Assert.Equal("Opens the PDF file as a normal document.", AddIn.Ribbon.GetButtonLabelTip(Control("presentationModeButton")));

            Office.Click("presentationModeButton");

            Assert.False((bool)Setting("AddinPresentationMode"));
            Assert.Equal("Opens the PDF file in full screen, as a presentation.", AddIn.Ribbon.GetButtonLabelTip(Control("presentationModeButton")));
            Assert.True(AddIn.Ribbon.IsImage(AddIn.Ribbon.GetButtonImage(Control("presentationModeButton")), "presentation_mode_enable"));
            Assert.Contains("presentationModeButton", Office.Invalidated);
        }

        [Fact]
        public void EmbedsVideos()
        {
            (PowerPointHostAddIn AddIn, Office Office) = Start<PowerPointHostAddIn>();

            Office.Click("embedVideosButton");

            Assert.True(AddIn.Ribbon.EmbedVideosCheckboxGetPressed(Control("embedVideosButton")));
        }

        [Fact]
        public void StartsTheMailMergeOfLettersOnceItIsReady()
        {
            (WordHostAddIn AddIn, Office Office) = Start<WordHostAddIn>();
            // BuiltInCommand is what Office runs for a built-in control. Here it marks the mail
            // merge as ready, so the fairbrieftButton goes from disabled to enabled after
            // MailMergeRecipientsEditList is clicked.
            Office.BuiltInCommand = Id => AddIn.MailMergeReady = true;
            Assert.False(AddIn.Ribbon.GetButtonEnabled(Control("fairbrieftButton")));

            Office.Click("MailMergeRecipientsEditList");

            Assert.Contains("fairbrieftButton", Office.Invalidated);
            Assert.True(AddIn.Ribbon.GetButtonEnabled(Control("fairbrieftButton")));
            Office.Click("fairbrieftButton");
            Assert.Equal(new[] { "start the mail merge of letters" }, AddIn.Requests);
        }
    }
}
