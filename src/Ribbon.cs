/*
 * Implements the Office ribbon callbacks for an add-in that exports Word, Excel or PowerPoint
 * documents to PDF. The host add-in object passed to the constructor is checked by interface to
 * decide which controls show, are enabled and act. Saving runs in two modal steps. CoreSavingStep
 * gathers the exported PDF and per-host job settings into a SavingParams on a BackgroundWorker
 * behind a progress dialog. EndSavingStep then runs either a plain PDF API job or an e-invoice job
 * with error feedback. Checkbox and menu choices live in fields, some are also written to the
 * global settings JSON file, and Ribbon_Load must supply the IRibbonUI before any invalidate call.
 */
using Microsoft.Office.Core;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Resources;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.ComponentModel;
using System.Threading;
using Alvavex.Wrappers.BrewerApi;
using System.Drawing;
using SimpleJSON;
using System.Linq;

namespace AddinRibbon
{
    /// <summary>
    /// ComVisible(true) lets Office reach the public callback methods through COM. The ribbon XML
    /// binds callbacks to these methods by name, so renaming a public method breaks that binding.
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : IRibbonExtensibility
    {
        /// <summary>
        /// Licensing values are kept in protected form and are unprotected through
        /// EncryptionUtils.GlobalUnprotect only at the moment each API job is configured.
        /// </summary>
        public const string ApiRibbonLc = "ENCRYPTED_LICENSE_COMPANY_PLACEHOLDER";
        public const string ApiRibbonLk = "ENCRYPTED_LICENSE_KEY_PLACEHOLDER";

        /// <summary>
        /// Folder under the Windows system directory that the executable and library paths below
        /// are built from; for example, with a system directory of C:\Windows\System32 it is
        /// C:\Windows\System32\spool\drivers\x64\3.
        /// </summary>
        private static readonly string SpoolDir = System.IO.Path.Combine(Environment.SystemDirectory, "spool", "drivers", "x64", "3");
        /// <summary>
        /// The constructor checks that this file exists to decide whether ribbon markup is served
        /// at all, and the settings button launches it.
        /// </summary>
        public static readonly string BrewerConverterExe = System.IO.Path.Combine(SpoolDir, "AlvavexPdfBrewerConverterExe64_3.exe");
        public static readonly string FairbrieftExe = System.IO.Path.Combine(SpoolDir, "AlvavexFairbrieftClient64_3.exe");
        public static readonly string BrewerAPI = System.IO.Path.Combine(SpoolDir, "CIBpdfBrAPI64_3.dll");

        /// <summary>
        /// Manifest resource name of the ribbon XML, formed from the assembly name plus a fixed
        /// file name. The constructor clears it when the converter is missing, so GetCustomUI then
        /// has no markup to return.
        /// </summary>
        private readonly string RibbonFile = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".BrewerRibbon.xml";

        /// <summary>
        /// Shared settings singleton. The constructor copies the initial checkbox states and alias
        /// name from it, and SaveEInvoiceFormat writes the invoice type back to it.
        /// </summary>
        private SettingsReader BrewerSettings = SettingsReader.Instance;
        /// <summary>
        /// Set only in Ribbon_Load; every invalidate call in this class dereferences it.
        /// </summary>
        private IRibbonUI RibbonUI;
        private Boolean FormFieldsChecked;
        private Boolean EInvoicesChecked;
        private Boolean PresentationModeChecked;
        /// <summary>
        /// Set when toggling the e-invoice pane threw InvalidOperationException. It keeps the view
        /// button unpressed until a later toggle succeeds.
        /// </summary>
        private Boolean EInvoicesPaneLoadingError;
        /// <summary>
        /// Kept only in memory and starts false for every new instance, unlike the form, e-invoice
        /// and presentation flags, which are restored from settings.
        /// </summary>
        private Boolean EmbedVideosChecked;
        /// <summary>
        /// Toggled by the minimize and restore buttons. GetButtonVisibility shows the content
        /// groups when it is true and only the restore group when it is false.
        /// </summary>
        private Boolean ShowRibbon = true;
        private Boolean SheetAsOnePageChecked;
        private String Color;
        private IAlvavexPdfBrewerAddIn AddIn;
        /// <summary>
        /// Blocks a second save from starting while one is running. OnSaveButtonClickNT clears it
        /// on entry and sets it again when the work is done or has failed.
        /// </summary>
        private Boolean CanProcess = true;
        /// <summary>
        /// Name of the chosen custom invoice alias, or empty when a built-in format is selected.
        /// GetEInvoiceImage and SaveEInvoiceFormat both depend on this distinction.
        /// </summary>
        private String SelectedInvoice;
        /// <summary>
        /// Error captured by the data-gathering worker's completion handler. It is checked after
        /// CoreSavingStep returns and cleared in the save handler's catch, so it cannot abort a
        /// later save.
        /// </summary>
        private Exception coreworkerException;

        public CustomResourceManager Manager { get; private set; }

        /// <summary>
        /// Used only for its out parameter, which receives the id of the process that owns a
        /// window; the returned thread id is ignored.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);

        /// <summary>
        /// Settings are copied first. The ribbon resource is disabled if the converter is absent.
        /// Resources are then loaded for the culture, which also switches the calling thread's
        /// culture. For e-invoice hosts, a listener keeps the wizard and the view button in step
        /// with the pane.
        /// </summary>
        public Ribbon(CultureInfo Culture, IAlvavexPdfBrewerAddIn AddIn)
        {
            this.AddIn = AddIn;
            this.Color = BrewerSettings.UIColorMain;
            this.FormFieldsChecked = BrewerSettings.AddinForms;
            this.EInvoicesChecked = BrewerSettings.AddinEInvoice;
            this.PresentationModeChecked = BrewerSettings.AddinPresentationMode;
            // Starting from the persisted alias name keeps the alias check marks in
            // GetEInvoiceImage correct across restarts.
            this.SelectedInvoice = BrewerSettings.SelectedInvoice;

            // Without the converter no save can run, so RibbonFile is cleared and GetCustomUI has
            // no ribbon markup to return.
            if (!File.Exists(Ribbon.BrewerConverterExe))
            {
                RibbonFile = "";
            }

            QuickLogger.LogInfo("Loading resources of culture \"" + Culture.TwoLetterISOLanguageName + "\"...");
            this.LoadResources(Culture);
            QuickLogger.LogInfo("Resources loaded");

            if (AddIn is IEInvoiceAddIn EInvoiceAddIn)
            {
                // Runs whenever the host reports a pane change. Hiding the pane while the wizard
                // is active cancels the wizard, except in protected view, where nothing is
                // cancelled.
                EInvoiceAddIn.SetEInvoicePaneListener(() =>
                {
                    if (!AddIn.IsProtectedView())
                    {
                        if (!EInvoiceAddIn.GetEInvoicePaneVisibility() && EInvoiceAddIn.IsWizardActive())
                        {
                            EInvoiceAddIn.CancelWizard();
                        }
                    }
                    // Whichever branch ran, Office must re-query the toggle button's pressed state
                    // through GetEInvoicePress.
                    RibbonUI.InvalidateControl("viewEInvoiceWizardButton");
                });
            }
        }

        /// <summary>
        /// Sets both the formatting culture and the UI culture of the calling thread before
        /// building the resource manager. Later GetString and GetBitmap lookups, and any
        /// culture-dependent formatting on this thread, then follow the requested language.
        /// </summary>
        private void LoadResources(CultureInfo Culture)
        {
            Thread.CurrentThread.CurrentCulture = Culture;
            Thread.CurrentThread.CurrentUICulture = Culture;
            this.Manager = new CustomResourceManager(Assembly.GetExecutingAssembly(), Culture);
        }

        /// <summary>
        /// Lets the host make Office re-query the mail merge button's enabled state, which
        /// GetButtonEnabled derives from IsMailMergeReady.
        /// </summary>
        public void InvalidateFairbrieftButton()
        {
            RibbonUI.InvalidateControl("fairbrieftButton");
        }

        /// <summary>
        /// Forces a re-query of the e-invoice create button, whose enabled state depends on
        /// protected view and on whether the wizard is active.
        /// </summary>
        public void InvalidateEInvoiceCreationButton()
        {
            RibbonUI.InvalidateControl("einvoiceCreate");
        }

        /// <summary>
        /// Handler for a repurposed built-in command. It refreshes the mail merge button's state
        /// and leaves Cancel false, so Office still runs the built-in command.
        /// </summary>
        public void HookMailingButton(IRibbonControl Control, ref Boolean Cancel)
        {
            RibbonUI.InvalidateControl("fairbrieftButton");
            Cancel = false;
        }

        /// <summary>
        /// Switches ShowRibbon and invalidates the whole ribbon, because the visibility of every
        /// group changes at once. Other Ids leave the flag unchanged but still trigger the refresh.
        /// </summary>
        public void OnMnimizeRestoreClick(IRibbonControl Control)
        {
            switch (Control.Id)
            {
                case "minimizeButton":
                    ShowRibbon = false;
                    break;
                case "restoreButton":
                    ShowRibbon = true;
                    break;
            }
            this.InvalidateAll();
        }

        /// <summary>
        /// Entry point for all three save buttons; while CanProcess is false, further clicks return
        /// at once. The UA button first goes through the host's compliance check: its first
        /// callback adds the UA settings and runs both steps, and its second callback only releases
        /// the guard. The other buttons run both steps directly. Any exception is logged, the
        /// stored worker error is cleared and the guard is released.
        /// </summary>
        public void OnSaveButtonClickNT(IRibbonControl Control)
        {
            if (!this.CanProcess)
            {
                return;
            }

            try
            {
                // Cleared before any work, so a click made while the modal dialogs are open
                // returns immediately.
                this.CanProcess = false;
                SavingParams Params = new SavingParams();
                if (Control.Id == "saveUAButton")
                {
                    this.AddIn.CheckUACompliance(this.Manager, (ComplementaryInformation) =>
                    {
                        Params.UAOutput = true;
                        // The ComplementaryInformation from the compliance check travels to the
                        // API job as a string under the UA enhancements key.
                        Params.AdditionalSettings.Add(AlvavexProperty.UAEnhancements, ComplementaryInformation.ToString());
                        this.CoreSavingStep(Control, Params);
                        // BackgroundWorker hands DoWork exceptions to the completion handler
                        // instead of throwing them, so the stored error is rethrown here to skip
                        // EndSavingStep and reach the logging path.
                        if (this.coreworkerException != null)
                        {
                            throw this.coreworkerException;
                        }
                        this.EndSavingStep(Control, Params);
                    }, () =>
                    {
                        this.CanProcess = true;
                    });
                }
                else
                {
                    this.CoreSavingStep(Control, Params);
                    // Same check as in the UA path; without it, a failed data-gathering step would
                    // still be passed to the output step.
                    if (this.coreworkerException != null)
                    {
                        throw this.coreworkerException;
                    }
                    this.EndSavingStep(Control, Params);
                    // Both steps show modal dialogs, so by this point output creation has finished
                    // and the guard can be released.
                    this.CanProcess = true;
                }
            }
            catch (Exception Error)
            {
				QuickLogger.LogError(string.Format("Exception during save: {0}", Error));
                this.coreworkerException = null;
                this.CanProcess = true;
            }
        }

        /// <summary>
        /// Fills Params inside a BackgroundWorker that is handed to ProgressDialog. ShowDialog
        /// returns only once the dialog closes, after which the caller reads coreworkerException as
        /// set by the completion handler. Control.Id decides whether a hybrid source is gathered as
        /// well.
        /// </summary>
        public void CoreSavingStep(IRibbonControl Control, SavingParams Params)
        {
            BackgroundWorker CoreWorker = new BackgroundWorker();
            CoreWorker.DoWork += new DoWorkEventHandler((s, e) =>
            {
                // Every save gets a fresh temporary folder, and that folder is passed to the host
                // calls that produce the PDF, the rich media and the hybrid source.
                Params.TempPath = this.GetAddinTempFolder();
                Params.ExportedPDF = this.AddIn.GetPDF(Params.TempPath, this.FormFieldsChecked);

                // Example: DocName "C:\Docs\Report.docx" gives DstFilename "Report.pdf" and
                // DstDirectory "C:\Docs", while a bare name such as "Report" gives "Report.pdf"
                // and leaves DstDirectory unset. Excel hosts supply the destination file name
                // themselves.
                Params.DocName = AddIn.GetName();
                Params.DstFilename = AddIn is IExcelAddIn ?
                    ((IExcelAddIn)AddIn).GetDstFilename() :
                    System.IO.Path.GetFileNameWithoutExtension(Params.DocName) + ".pdf";

                if (System.IO.Path.IsPathRooted(Params.DocName))
                {
                    Params.DstDirectory = System.IO.Path.GetDirectoryName(Params.DocName);
                }

                // Form field data is gathered only for Word hosts with the form option on, and is
                // added only when the host reports at least one entry.
                if (this.FormFieldsChecked && this.AddIn is IWordAddIn)
                {
                    JSONObject FormFieldsInfo = this.AddIn.FormFieldsInfo();
                    if (FormFieldsInfo.Count > 0)
                    {
                        Params.AdditionalSettings.Add(AlvavexProperty.FormEditor, FormFieldsInfo.ToString());
                    }
                }

                if (this.AddIn is IPowerPointAddIn PowerPointAddIn)
                {
                    // Do not parse PowerPoint files in main thread
                    Params.AdditionalSettings.Add(AlvavexProperty.Transitions, PowerPointAddIn.GetTransitions());

                    // Rich media is embedded only when the option is on and the host returned a
                    // non-empty file path.
                    if (this.EmbedVideosChecked)
                    {
                        String RichMediaFile = PowerPointAddIn.GetRichMedia(Params.TempPath);
                        if (!String.IsNullOrEmpty(RichMediaFile))
                        {
                            Params.AdditionalSettings.Add(AlvavexProperty.AnnotationAdd, RichMediaFile);
                        }
                    }
                    // The starting page is sent for every PowerPoint save, and the full-screen
                    // pair only when presentation mode is on.
                    Params.AdditionalSettings.Add(AlvavexProperty.OpenPageIndex, PowerPointAddIn.GetStartingPage());
                    if (this.PresentationModeChecked)
                    {
                        Params.AdditionalSettings.Add(AlvavexProperty.OpenMode, "FullScreen");
                        Params.AdditionalSettings.Add(AlvavexProperty.NonFullScreenPageMode, "UseNone");
                    }
                }

                // Formula cell data is the only AdditionalSettings entry that CreateEInvoice also
                // forwards.
                if (AddIn is IExcelAddIn)
                {
                    Params.AdditionalSettings.Add(AlvavexProperty.Formulas, ((IExcelAddIn)AddIn).FormulaCellsProperty());
                }

                // Only the hybrid save button gathers a hybrid source. CreateOutput and
                // CreateEInvoice enable hybrid output only when that path is non-blank.
                if (Control.Id == "saveHybridButton")
                {
                    Params.HybridSource = this.AddIn.GetHybridSource(Params.TempPath);
                }

                // The id of the process that owns the host window is passed to the API job as
                // ParentProcessID.
                Int32 ProcessId;
                GetWindowThreadProcessId(AddIn.GetHWND(), out ProcessId);

                Params.ParentProcessID = ProcessId.ToString();
            });
            // Runs after DoWork ends. Errors are stored rather than thrown, so the save handler
            // can act on them once the dialog has closed.
            CoreWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, e) =>
            {
                if (e.Error != null)
                {
					QuickLogger.LogError("CoreWorker failed with error: {0}", e.Error.Message);
                    this.coreworkerException = e.Error;
                }
                else if (e.Cancelled)
                {
					QuickLogger.LogError("CoreWorker operation was cancelled.");
                }
            });
            // The dialog is centered on the host window and shown modally, so this method blocks
            // until the dialog closes.
            ProgressDialog Dialog = new ProgressDialog(Manager, CoreWorker, Manager.GetString("AddinGatheringData"));
            this.AddIn.CenterWindowOnClient(Dialog);
            Dialog.ShowDialog();
        }

        /// <summary>
        /// With the e-invoice option on and a host that supports it, the e-invoice job replaces the
        /// plain PDF job. Otherwise the plain job runs, including for hosts without e-invoice
        /// support even when the option is on.
        /// </summary>
        private void EndSavingStep(IRibbonControl Control, SavingParams Params)
        {
            if (this.EInvoicesChecked)
            {
                if (this.AddIn is IEInvoiceAddIn EInvoiceAddIn)
                {
                    this.CreateEInvoice(EInvoiceAddIn, Params);
                    return;
                }
            }
            this.CreateOutput(Params);
        }

        /// <summary>
        /// Configures one API job from Params and runs it behind a progress dialog. Fixed
        /// properties are set first, then every AdditionalSettings entry collected during data
        /// gathering, then the destination directory if one was found. The job object is disposed
        /// when the worker body leaves the using block.
        /// </summary>
        private void CreateOutput(SavingParams Params)
        {
            BackgroundWorker ApiWorker = new BackgroundWorker();
            ApiWorker.DoWork += new DoWorkEventHandler((s, e) =>
            {
                using (AlvavexPdfbrewerApiJob Job = new AlvavexPdfbrewerApiJob())
                {
                    Job.setProperty(AlvavexProperty.LicenseCompany, EncryptionUtils.GlobalUnprotect(ApiRibbonLc));
                    Job.setProperty(AlvavexProperty.LicenseKey, EncryptionUtils.GlobalUnprotect(ApiRibbonLk));
                    Job.setProperty("Job/DocumentName", Params.DocName);
                    Job.setProperty("Job/Type", "PDF");
                    Job.setProperty("Job/SourceName", Params.ExportedPDF);
                    Job.setProperty(AlvavexProperty.InputFilename, Params.ExportedPDF);
                    Job.setProperty(AlvavexProperty.DestinationFilename, Params.DstFilename);
                    Job.setProperty(AlvavexProperty.ParentProcessID, Params.ParentProcessID);
                    Job.setProperty(AlvavexProperty.FromOfficeAddin, "1");
                    // Hybrid output is flagged only when a hybrid source path was gathered.
                    if (!string.IsNullOrWhiteSpace(Params.HybridSource))
                    {
                        Job.setProperty(AlvavexProperty.HybridPdfSourceFilename, Params.HybridSource);
                        Job.setProperty(AlvavexProperty.HybridOutputEnabled, "1");
                    }
                    if (Params.UAOutput)
                    {
                        Job.setProperty(AlvavexProperty.PdfUaOutput, "1");
                    }
                    foreach(KeyValuePair<AlvavexProperty,string> KVP in Params.AdditionalSettings)
                    {
                        Job.setProperty(KVP.Key, KVP.Value);
                    }
                    // Only documents whose name was a rooted path have a directory, so these three
                    // properties are set only for them.
                    if (!string.IsNullOrWhiteSpace(Params.DstDirectory))
                    {
                        Job.setProperty(AlvavexProperty.DestinationDirectory, Params.DstDirectory);
                        Job.setProperty(AlvavexProperty.LastDirectory, Params.DstDirectory);
                        Job.setProperty("Job/ShowSaveInSameDirectory", "1");
                    }
                    Job.start();
                    Job.print();
                }
            });
            ProgressDialog CreationDialog = new ProgressDialog(Manager, ApiWorker,
                Manager.GetString("AddinGeneratingDocument"));
            this.AddIn.CenterWindowOnClient(CreationDialog);
            CreationDialog.ShowDialog();
        }

        /// <summary>
        /// Creates a new subfolder named by a fresh GUID under a fixed path below the user's temp
        /// directory. Directory.CreateDirectory also creates any missing parent folders. The folder
        /// is not removed by this class.
        /// </summary>
        public string GetAddinTempFolder()
        {
            String TempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "AlvavexPdfBrewer", "OfficeAddin", Guid.NewGuid().ToString());
            Directory.CreateDirectory(TempPath);
            return TempPath;
        }

        /// <summary>
        /// Starts the converter executable with the edit-globals operation. A failure to start,
        /// such as a missing file, is logged instead of reaching Office.
        /// </summary>
        public void OnSettingsButtonClick(IRibbonControl Control)
        {
            try
            {
                Process.Start(Ribbon.BrewerConverterExe, "--operation=editGlobals");
            }
            catch (Exception Error)
            {
				QuickLogger.LogError(string.Format("Exception during settings click: {0}", Error));
            }
        }

        /// <summary>
        /// Excel only. Records the chosen export scope in the host, then invalidates everything so
        /// the four scope items re-query their check images in GetButtonImage. Unknown Ids still
        /// trigger the refresh.
        /// </summary>
        public void OnSheetBookMenuClick(IRibbonControl Control)
        {
            if (AddIn is IExcelAddIn)
            {
                switch(Control.Id)
                {
                    case "activeWorksheet":
                        ((IExcelAddIn)AddIn).SelectSheetBookMenu(SheetBookMenu.CurrentSheet);
                        break;
                    case "wholeWorkbook":
                        ((IExcelAddIn)AddIn).SelectSheetBookMenu(SheetBookMenu.WholeWorkbook);
                        break;
                    case "selectedWorksheets":
                        ((IExcelAddIn)AddIn).SelectSheetBookMenu(SheetBookMenu.SelectedSheets);
                        break;
                    case "selectedExportArea":
                        ((IExcelAddIn)AddIn).SelectSheetBookMenu(SheetBookMenu.SelectedExportArea);
                        break;
                }

                this.InvalidateAll();
            }
        }

        /// <summary>
        /// Inserts the form field kind that matches the Id; other Ids do nothing. No host type
        /// check is made here.
        /// </summary>
        public void OnAddFormClick(IRibbonControl Control)
        {
            switch (Control.Id)
            {
                case "addFormCheckBox":
                    AddIn.AddFormField(FormField.CheckBox);
                    break;
                case "addFormRadioButton":
                    AddIn.AddFormField(FormField.RadioButton);
                    break;
                case "addFormEditBox":
                    AddIn.AddFormField(FormField.EditBox);
                    break;
                case "addFormSignature":
                    AddIn.AddFormField(FormField.Signature);
                    break;
            }
        }

        /// <summary>
        /// Excel only. Forwards export-area commands to the host. The ribbon is not invalidated
        /// here, so enabled states that depend on the export area change only on a later
        /// invalidation.
        /// </summary>
        public void OnExportAreaAction(IRibbonControl Control)
        {
            if (AddIn is IExcelAddIn)
            {
                switch (Control.Id)
                {
                    case "defineExportArea":
                        ((IExcelAddIn)AddIn).DefineExportArea();
                        break;
                    case "addExportArea":
                        ((IExcelAddIn)AddIn).AddExportArea();
                        break;
                    case "showExportArea":
                        ((IExcelAddIn)AddIn).ShowExportArea();
                        break;
                    case "clearExportArea":
                        ((IExcelAddIn)AddIn).ClearExportArea();
                        break;
                }
            }
        }

        /// <summary>
        /// Opens a fixed help page with the shell's default handler for web addresses.
        /// </summary>
        public void HowItWorksClick(IRibbonControl Control)
        {
            Process.Start("https://update.brewer-vendor.example/pdfbrewer/redirect.php?page=help::addin");
        }

        /// <summary>
        /// Opens the forms options dialog modally. The WPF window's owner is set to the native
        /// handle that WindowsUtils.GetActiveWindow returns, so the dialog belongs to that window.
        /// </summary>
        public void FormOptionsClick(IRibbonControl Control)
        {
            FormsDialog Dialog = new FormsDialog(this.Manager, this.BrewerSettings);
            WindowInteropHelper Helper = new WindowInteropHelper(Dialog);
#pragma warning disable CS0618 // Type or member is obsolete
            Helper.Owner = WindowsUtils.GetActiveWindow();
#pragma warning restore CS0618 // Type or member is obsolete
            Dialog.ShowDialog();
        }

        /// <summary>
        /// Same ownership pattern as FormOptionsClick, used for the e-invoice settings dialog.
        /// </summary>
        public void EInvoiceOptionsClick(IRibbonControl Control)
        {
            EInvoiceDialog Dialog = new EInvoiceDialog(this.Manager, this.BrewerSettings);
            WindowInteropHelper Helper = new WindowInteropHelper(Dialog);
#pragma warning disable CS0618 // Type or member is obsolete
            Helper.Owner = WindowsUtils.GetActiveWindow();
#pragma warning restore CS0618 // Type or member is obsolete
            Dialog.ShowDialog();
        }

        /// <summary>
        /// Updates the flag that CoreSavingStep reads and persists it under the AddinForms key in
        /// the global settings file.
        /// </summary>
        public void FormFieldsCheckboxPress(IRibbonControl Control, Boolean Pressed)
        {
            this.FormFieldsChecked = Pressed;
            SaveAddinSetting("AddinForms", Pressed);
        }

        /// <summary>
        /// Persisted under AddinEInvoice; EndSavingStep reads this flag to choose between the
        /// e-invoice job and the plain job.
        /// </summary>
        public void EInvoicesCheckboxPress(IRibbonControl Control, Boolean Pressed)
        {
            this.EInvoicesChecked = Pressed;
            SaveAddinSetting("AddinEInvoice", Pressed);
        }

        /// <summary>
        /// Not persisted, so the flag is false again whenever the ribbon is constructed.
        /// </summary>
        public void EmbedVideosCheckboxPress(IRibbonControl Control, Boolean Pressed)
        {
            this.EmbedVideosChecked = Pressed;
        }

        /// <summary>
        /// The local flag feeds GetSheetAsOnePageGetPressed, and the Excel host receives the same
        /// value.
        /// </summary>
        public void SheetAsOnePagePress(IRibbonControl Control, Boolean Pressed)
        {
            this.SheetAsOnePageChecked = Pressed;
            ((IExcelAddIn)this.AddIn).SetSheetAsOnePage(Pressed);
        }

        /// <summary>
        /// Only PowerPoint hosts react. The button's image and tip depend on
        /// PresentationModeChecked, so the button is invalidated, and the flag is saved under
        /// AddinPresentationMode.
        /// </summary>
        public void PresentationModeCheckboxPress(IRibbonControl Control, Boolean Pressed)
        {

            if (AddIn is IPowerPointAddIn)
            {
                RibbonUI.InvalidateControl("presentationModeButton");
                this.PresentationModeChecked = Pressed;
                SaveAddinSetting("AddinPresentationMode", Pressed);
            }
        }

        /// <summary>
        /// Toggles the e-invoice pane whatever Pressed says, and does nothing while the wizard
        /// runs. If the pane fails to load with InvalidOperationException, the loading error is set
        /// so GetEInvoicePress reports unpressed, and the button is refreshed to show that.
        /// </summary>
        public void ViewEInvoicePress(IRibbonControl Control, Boolean Pressed)
        {
            if (AddIn is IEInvoiceAddIn EInvoiceAddIn)
            {
                if (!EInvoiceAddIn.IsWizardActive())
                {
                    try
                    {
                        EInvoiceAddIn.ToggleEInvoicePaneView();
                        this.EInvoicesPaneLoadingError = false;
                    }
                    catch (InvalidOperationException)
                    {
                        this.EInvoicesPaneLoadingError = true;
                        RibbonUI.InvalidateControl("viewEInvoiceWizardButton");
                    }
                }
            }
        }

        /// <summary>
        /// Pressed only while the pane is visible and the last toggle did not fail; hosts without
        /// e-invoice support report false.
        /// </summary>
        public bool GetEInvoicePress(IRibbonControl Control)
        {
            if (AddIn is IEInvoiceAddIn EInvoiceAddIn)
            {
                return !EInvoicesPaneLoadingError && EInvoiceAddIn.GetEInvoicePaneVisibility();
            }
            return false;
        }

        /// <summary>
        /// Computes the same value as GetEInvoicePress, from the e-invoice pane state.
        /// </summary>
        public bool GetSheetAsOnePagePress(IRibbonControl Control)
        {
            if (AddIn is IEInvoiceAddIn EInvoiceAddIn)
            {
                return !EInvoicesPaneLoadingError && EInvoiceAddIn.GetEInvoicePaneVisibility();
            }
            return false;
        }

        /// <summary>
        /// These getPressed callbacks return the fields kept by the matching press handlers.
        /// </summary>
        public Boolean RibbonFormFieldsGetPressed(IRibbonControl Control)
        {
            return this.FormFieldsChecked;
        }

        public Boolean RibbonEInvoicesGetPressed(IRibbonControl Control)
        {
            return this.EInvoicesChecked;
        }

        public Boolean RibbonPresentationModeGetPressed(IRibbonControl Control)
        {
            return this.PresentationModeChecked;
        }

        public Boolean EmbedVideosCheckboxGetPressed(IRibbonControl Control)
        {
            return this.EmbedVideosChecked;
        }

        public bool GetSheetAsOnePageGetPressed(IRibbonControl Control)
        {
            return this.SheetAsOnePageChecked;
        }

        /// <summary>
        /// Dispatches the info buttons by Id. An unlisted Id throws, so every control wired to this
        /// callback in the ribbon XML needs a case here. The documentation case does nothing for
        /// hosts without e-invoice support.
        /// </summary>
        public void OnInfoButtonClick(IRibbonControl Control)
        {
            switch (Control.Id)
            {
                case "aboutButton":
                    Process.Start("https://update.brewer-vendor.example/pdfbrewer/redirect.php?page=addin::info");
                    break;
                case "aboutFBButton":
                    Process.Start("https://fairbrieft.brewer-vendor.example/");
                    break;
                case "einvoiceDocuButton":
                    if (AddIn is IEInvoiceAddIn)
                    {
                        ((IEInvoiceAddIn)AddIn).NavigateToEInvoiceDocumentation();
                    }
                    break;
                default:
                    throw new ExceptionLog("Missing click logic for " + Control.Id);
            }
        }

        /// <summary>
        /// Opens the example for one of six formats. In an e-invoice host an unlisted Id throws,
        /// while other hosts ignore every Id.
        /// </summary>
        public void OnEInvoiceExampleClick(IRibbonControl Control)
        {
            if (AddIn is IEInvoiceAddIn)
            {
                switch (Control.Id)
                {
                    case "einvoiceExampleZ10B":
                        ((IEInvoiceAddIn)AddIn).NavigateToEInvoiceExample(EInvoiceFormat.ZUGFeRD10Basic);
                        break;
                    case "einvoiceExampleZ10C":
                        ((IEInvoiceAddIn)AddIn).NavigateToEInvoiceExample(EInvoiceFormat.ZUGFeRD10Comfort);
                        break;
                    case "einvoiceExampleZ21B":
                        ((IEInvoiceAddIn)AddIn).NavigateToEInvoiceExample(EInvoiceFormat.ZUGFeRD21Basic);
                        break;
                    case "einvoiceExampleZ21C":
                        ((IEInvoiceAddIn)AddIn).NavigateToEInvoiceExample(EInvoiceFormat.ZUGFeRD21Comfort);
                        break;
                    case "einvoiceExampleXR":
                        ((IEInvoiceAddIn)AddIn).NavigateToEInvoiceExample(EInvoiceFormat.XRechnung200);
                        break;
                    case "einvoiceExampleFPA":
                        ((IEInvoiceAddIn)AddIn).NavigateToEInvoiceExample(EInvoiceFormat.FatturaPA);
                        break;
                    default:
                        throw new ExceptionLog("Missing click logic for " + Control.Id);
                }
            }
        }

        /// <summary>
        /// Builds and runs the e-invoice job behind a progress dialog. HadSuccess is a local
        /// captured by both the worker body and the dialog's success callback. Unlike CreateOutput,
        /// only the Formulas entry of AdditionalSettings is forwarded, and fixed output settings
        /// are forced. When the job reports invoice errors, the host receives them with a retry
        /// callback that calls this method again with the same Params, so the exported PDF is
        /// reused rather than regenerated.
        /// </summary>
        private void CreateEInvoice(IEInvoiceAddIn EInvoiceAddIn, SavingParams Params)
        {
            Boolean HadSuccess = false;

            // The host pane is prepared before every run, including retries.
            EInvoiceAddIn.InitPane();

            BackgroundWorker ApiWorker = new BackgroundWorker();
            ApiWorker.DoWork += new DoWorkEventHandler((s, e) =>
            {
                using (AlvavexPdfbrewerApiJob Job = new AlvavexPdfbrewerApiJob())
                {
                    Job.setProperty(AlvavexProperty.LicenseCompany, EncryptionUtils.GlobalUnprotect(ApiRibbonLc));
                    Job.setProperty(AlvavexProperty.LicenseKey, EncryptionUtils.GlobalUnprotect(ApiRibbonLk));
                    Job.setProperty(AlvavexProperty.InputFilename, Params.ExportedPDF);
                    Job.setProperty(AlvavexProperty.DestinationFilename, Params.DstFilename);
                    Job.setProperty("Job/DocumentName", Params.DocName);
                    Job.setProperty(AlvavexProperty.ParentProcessID, Params.ParentProcessID);
                    Job.setProperty(AlvavexProperty.ReportProgress, "1");
                    Job.setProperty(AlvavexProperty.FontsEmbedded, "1");
                    // These fixed values are set for every invoice job, whatever the format.
                    Job.setProperty(AlvavexProperty.PdfVersion, "107");
                    Job.setProperty(AlvavexProperty.UseTiff, "0");
                    Job.setProperty(AlvavexProperty.UseMarkup, "1");
                    Job.setProperty(AlvavexProperty.AddinMarkup, "1");
                    Job.setProperty(AlvavexProperty.ShowInvoiceErrorsUI, "0");
                    if (!string.IsNullOrWhiteSpace(Params.HybridSource))
                    {
                        Job.setProperty(AlvavexProperty.HybridPdfSourceFilename, Params.HybridSource);
                        Job.setProperty(AlvavexProperty.HybridOutputEnabled, "1");
                    }
                    // Only Excel hosts add formula data during data gathering; other hosts have no
                    // such entry and skip this.
                    string FormulaJsonString;
                    if (Params.AdditionalSettings.TryGetValue(AlvavexProperty.Formulas, out FormulaJsonString))
                    {
                        Job.setProperty(AlvavexProperty.Formulas, FormulaJsonString);
                    }
                    if (!string.IsNullOrWhiteSpace(Params.DstDirectory))
                    {
                        Job.setProperty(AlvavexProperty.DestinationDirectory, Params.DstDirectory);
                        Job.setProperty(AlvavexProperty.LastDirectory, Params.DstDirectory);
                        Job.setProperty("Job/ShowSaveInSameDirectory", "1");
                    }
                    // Maps the host's current format to the API codes. InvoiceType is 0 for
                    // ZUGFeRD 1.0, 1 for ZUGFeRD 2.1, 2 for XRechnung, 3 for FatturaPA and 4 for
                    // Factur-X. The conformance level or version is 0 for Basic and 1.22, and 1
                    // for Comfort and 2.00. All formats except ZUGFeRD 1.0 and FatturaPA also get
                    // the payment type code from settings, and an unlisted format sets no type.
                    switch (EInvoiceAddIn.GetCurrentEInvoiceFormat())
                    {
                        case EInvoiceFormat.ZUGFeRD10Basic:
                            Job.setProperty(AlvavexProperty.InvoiceType, "0");
                            Job.setProperty(AlvavexProperty.Zugferd1ConformanceLevel, "0");
                            break;
                        case EInvoiceFormat.ZUGFeRD10Comfort:
                            Job.setProperty(AlvavexProperty.InvoiceType, "0");
                            Job.setProperty(AlvavexProperty.Zugferd1ConformanceLevel, "1");
                            break;
                        case EInvoiceFormat.ZUGFeRD21Basic:
                            Job.setProperty(AlvavexProperty.InvoiceType, "1");
                            Job.setProperty(AlvavexProperty.Zugferd2ConformanceLevel, "0");
                            Job.setProperty(AlvavexProperty.Zugferd2PaymentTypeCode, this.BrewerSettings.PaymentTypeCode.ToString());
                            break;
                        case EInvoiceFormat.ZUGFeRD21Comfort:
                            Job.setProperty(AlvavexProperty.InvoiceType, "1");
                            Job.setProperty(AlvavexProperty.Zugferd2ConformanceLevel, "1");
                            Job.setProperty(AlvavexProperty.Zugferd2PaymentTypeCode, this.BrewerSettings.PaymentTypeCode.ToString());
                            break;
                        case EInvoiceFormat.XRechnung122:
                            Job.setProperty(AlvavexProperty.InvoiceType, "2");
                            Job.setProperty(AlvavexProperty.XRechnungVersion, "0");
                            Job.setProperty(AlvavexProperty.XRechnungPaymentTypeCode, this.BrewerSettings.PaymentTypeCode.ToString());
                            break;
                        case EInvoiceFormat.XRechnung200:
                            Job.setProperty(AlvavexProperty.InvoiceType, "2");
                            Job.setProperty(AlvavexProperty.XRechnungVersion, "1");
                            Job.setProperty(AlvavexProperty.XRechnungPaymentTypeCode, this.BrewerSettings.PaymentTypeCode.ToString());
                            break;
                        case EInvoiceFormat.FacturXBasic:
                            Job.setProperty(AlvavexProperty.InvoiceType, "4");
                            Job.setProperty(AlvavexProperty.FacturXConformanceLevel, "0");
                            Job.setProperty(AlvavexProperty.FacturXPaymentTypeCode, this.BrewerSettings.PaymentTypeCode.ToString());
                            break;
                        case EInvoiceFormat.FacturXComfort:
                            Job.setProperty(AlvavexProperty.InvoiceType, "4");
                            Job.setProperty(AlvavexProperty.FacturXConformanceLevel, "1");
                            Job.setProperty(AlvavexProperty.FacturXPaymentTypeCode, this.BrewerSettings.PaymentTypeCode.ToString());
                            break;
                        case EInvoiceFormat.FatturaPA:
                            Job.setProperty(AlvavexProperty.InvoiceType, "3");
                            break;
                    }
                    Job.start();
                    Job.print();
                    // Any result other than 1000 leads to reading the reported invoice errors; a
                    // result of exactly 1000 is only logged.
                    if (Job.getError() != 1000)
                    {
                        String ReportedErrorsJson = Job.getProperty(AlvavexProperty.InvoiceErrors);
                        try
                        {
                            // With no reported errors, the run counts as a success only if the
                            // output file exists, and the workflow is stopped either way.
                            if (string.IsNullOrWhiteSpace(ReportedErrorsJson))
                            {
                                if (File.Exists(Job.getProperty(AlvavexProperty.OutputFilename)))
                                {
                                    HadSuccess = true;
                                }
                                EInvoiceAddIn.StopEInvoiceWorkflow();
                            }
                            else
                            {
                                JSONNode ReportedErrors =
                                    JSON.Parse(ReportedErrorsJson);
                                // The host shows the error array, and its retry callback reruns
                                // the whole job with the same Params.
                                if (ReportedErrors.IsArray)
                                {
                                    EInvoiceAddIn.ReportEInvoiceErrors(() =>
                                    {
                                        CreateEInvoice(EInvoiceAddIn, Params);
                                    }, ReportedErrors.AsArray);
                                }
                                else
                                {
                                    // A payload that is not an array is thrown only to reach the
                                    // catch below, which logs it.
                                    throw new Exception("Received data is not a valid JSONArray: " + ReportedErrorsJson);
                                }
                            }
                        }
                        catch (Exception Error)
                        {
							QuickLogger.LogError(string.Format("Cannot process errors from API print job: {0}", Error));
                        }
                    }
                    else
                    {
						QuickLogger.LogError("Error on API print job");
                    }
                }
            });
            // The dialog receives a predicate that reads HadSuccess, plus a success message.
            // HadSuccess is true only when no errors were reported and the output file exists.
            ProgressDialog CreationDialog = new ProgressDialog(Manager, ApiWorker,
                Manager.GetString("AddinCreatingInvoice"),
                () =>
                {
                    return HadSuccess;
                },
                Manager.GetString("AddinCreateInvoiceSuccess"));
            this.AddIn.CenterWindowOnClient(CreationDialog);
            CreationDialog.ShowDialog();
        }

        /// <summary>
        /// Selects an invoice format from a menu item. Custom aliases from settings are checked
        /// first by Id, and each match sets the host format and alias name, so with duplicate Ids
        /// the last match wins. With no alias match, built-in Ids map to formats, and an unknown Id
        /// restores the previous alias name and returns without saving or refreshing. Otherwise the
        /// host's format and the alias name are persisted and the menu check marks are refreshed.
        /// </summary>
        public void OnEInvoiceAction(IRibbonControl Control)
        {
            if (AddIn is IEInvoiceAddIn EInvoiceAddIn)
            {
                String PreviousInvoice = this.SelectedInvoice;
                // Cleared before the search, so a built-in choice ends with an empty name, which
                // GetEInvoiceImage reads as no alias selected.
                this.SelectedInvoice = "";
                foreach (var Alias in BrewerSettings.InvoiceAliases)
                {
                    if (Control.Id == Alias.Id)
                    {
                        EInvoiceAddIn.SetCurrentEInvoiceFormat(Alias.Format);
                        this.SelectedInvoice = Alias.Name;
                    }
                }
                if (String.IsNullOrWhiteSpace(this.SelectedInvoice))
                {
                    switch (Control.Id)
                    {
                        case "einvoiceZ10B":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.ZUGFeRD10Basic);
                            break;
                        case "einvoiceZ10C":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.ZUGFeRD10Comfort);
                            break;
                        case "einvoiceZ21B":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.ZUGFeRD21Basic);
                            break;
                        case "einvoiceZ21C":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.ZUGFeRD21Comfort);
                            break;
                        case "einvoiceXR122":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.XRechnung122);
                            break;
                        case "einvoiceXR200":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.XRechnung200);
                            break;
                        case "einvoiceFXB":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.FacturXBasic);
                            break;
                        case "einvoiceFXC":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.FacturXComfort);
                            break;
                        case "einvoiceFPA":
                            EInvoiceAddIn.SetCurrentEInvoiceFormat(EInvoiceFormat.FatturaPA);
                            break;
                        default:
                            this.SelectedInvoice = PreviousInvoice;
                            return;
                    }
                }
                SaveEInvoiceFormat(EInvoiceAddIn.GetCurrentEInvoiceFormat());
                InvalidateEInvoiceFormatMenu();
            }
        }

        /// <summary>
        /// Updates the settings singleton, then rewrites the global settings file. The whole JSON
        /// is parsed, the Addin object's InvoiceType (the enum's integer) and SelectedInvoice are
        /// set, and everything else in the file is kept. A missing file, or one that parses to
        /// null, starts from an empty object, and a missing or non-object Addin entry is replaced
        /// by a new object holding only these two keys.
        /// </summary>
        private void SaveEInvoiceFormat(EInvoiceFormat Format)
        {
            SettingsReader.Instance.InvoiceType = Format;
            String GlobalPath = SettingsReader.GlobalPath;
            JSONNode Settings = null;
            if (File.Exists(GlobalPath))
            {
                Settings = JSON.Parse(File.ReadAllText(GlobalPath));
            }
            if (null == Settings)
            {
                Settings = new JSONObject();
            }
            if (Settings["Addin"] != null && Settings["Addin"].IsObject)
            {
                Settings["Addin"].Add("InvoiceType", (int)Format);
                Settings["Addin"].Add("SelectedInvoice", this.SelectedInvoice);
            }
            else
            {
                JSONObject Addin = new JSONObject();
                Addin.Add("InvoiceType", (int)Format);
                Addin.Add("SelectedInvoice", this.SelectedInvoice);
                Settings.Add("Addin", Addin);
            }
            File.WriteAllText(GlobalPath, Settings.ToString("\t"));
        }

        /// <summary>
        /// Same read-modify-write as SaveEInvoiceFormat, for a single key and without touching the
        /// singleton. Boolean arguments from the checkbox handlers become JSON values through the
        /// library's implicit conversion. Add on an existing key replaces its value, so
        /// {"Addin":{"AddinForms":false}} with Key "AddinForms" and true becomes
        /// {"Addin":{"AddinForms":true}}.
        /// </summary>
        internal static void SaveAddinSetting(String Key, JSONNode Value)
        {
            String GlobalPath = SettingsReader.GlobalPath;
            JSONNode Settings = null;
            if (File.Exists(GlobalPath))
            {
                Settings = JSON.Parse(File.ReadAllText(GlobalPath));
            }
            if (null == Settings)
            {
                Settings = new JSONObject();
            }
            if (Settings["Addin"] != null && Settings["Addin"].IsObject)
            {
                Settings["Addin"].Add(Key, Value);
            }
            else
            {
                JSONObject Addin = new JSONObject();
                Addin.Add(Key, Value);
                Settings.Add("Addin", Addin);
            }
            File.WriteAllText(GlobalPath, Settings.ToString("\t"));
        }

        /// <summary>
        /// Returns the check mark for the menu items that match the current choice, and null,
        /// meaning no image, for all others. With no alias selected, both the family submenu and
        /// the exact format item are marked; for example, ZUGFeRD 2.1 Comfort marks "einvoiceZ21"
        /// and "einvoiceZ21C". With an alias selected, the customCustomers submenu and the alias
        /// entry whose Id and Name both match are marked instead, and built-in items get no mark.
        /// </summary>
        public Bitmap GetEInvoiceImage(IRibbonControl Control)
        {
            if (AddIn is IEInvoiceAddIn EInvoiceAddIn)
            {
                if (String.IsNullOrWhiteSpace(this.SelectedInvoice))
                {
                    switch (EInvoiceAddIn.GetCurrentEInvoiceFormat())
                    {
                        case EInvoiceFormat.ZUGFeRD10Basic:
                            if (Control.Id == "einvoiceZ10" || Control.Id == "einvoiceZ10B")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.ZUGFeRD10Comfort:
                            if (Control.Id == "einvoiceZ10" || Control.Id == "einvoiceZ10C")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.ZUGFeRD21Basic:
                            if (Control.Id == "einvoiceZ21" || Control.Id == "einvoiceZ21B")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.ZUGFeRD21Comfort:
                            if (Control.Id == "einvoiceZ21" || Control.Id == "einvoiceZ21C")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.XRechnung122:
                            if (Control.Id == "einvoiceXR" || Control.Id == "einvoiceXR122")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.XRechnung200:
                            if (Control.Id == "einvoiceXR" || Control.Id == "einvoiceXR200")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.FacturXBasic:
                            if (Control.Id == "einvoiceFX" || Control.Id == "einvoiceFXB")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.FacturXComfort:
                            if (Control.Id == "einvoiceFX" || Control.Id == "einvoiceFXC")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                        case EInvoiceFormat.FatturaPA:
                            if (Control.Id == "einvoiceFPA")
                            {
                                return this.Manager.GetBitmap("check");
                            }
                            break;
                    }
                }
                else if(Control.Id == "customCustomers" ||
                    this.BrewerSettings.InvoiceAliases.FirstOrDefault(A => A.Id == Control.Id && A.Name == this.SelectedInvoice) != null)
                {
                    return this.Manager.GetBitmap("check");
                }
            }
            return null;
        }

        /// <summary>
        /// Lists every control whose image comes from GetEInvoiceImage, built-in and alias items
        /// alike. A new format Id must be added here, or its check mark will not refresh.
        /// </summary>
        public void InvalidateEInvoiceFormatMenu()
        {
            this.RibbonUI.InvalidateControl("einvoiceZ10");
            this.RibbonUI.InvalidateControl("einvoiceZ10B");
            this.RibbonUI.InvalidateControl("einvoiceZ10C");
            this.RibbonUI.InvalidateControl("einvoiceZ21");
            this.RibbonUI.InvalidateControl("einvoiceZ21B");
            this.RibbonUI.InvalidateControl("einvoiceZ21C");
            this.RibbonUI.InvalidateControl("einvoiceXR");
            this.RibbonUI.InvalidateControl("einvoiceXR122");
            this.RibbonUI.InvalidateControl("einvoiceXR200");
            this.RibbonUI.InvalidateControl("einvoiceFX");
            this.RibbonUI.InvalidateControl("einvoiceFXB");
            this.RibbonUI.InvalidateControl("einvoiceFXC");
            this.RibbonUI.InvalidateControl("einvoiceFPA");
            this.RibbonUI.InvalidateControl("customCustomers");
            foreach (var Alias in BrewerSettings.InvoiceAliases)
            {
                this.RibbonUI.InvalidateControl(Alias.Id);
            }
        }

        /// <summary>
        /// Word only: starts the host's custom mail merge, passing the resource manager.
        /// </summary>
        public void OnFetchLettersButtonClick(IRibbonControl Control)
        {
            if (AddIn is IWordAddIn WordAddIn)
            {
                WordAddIn.CustomMailMerge(this.Manager);
            }
        }

        /// <summary>
        /// Returns the enabled state for each Id; an unlisted Id throws, so every control using
        /// this callback needs a case. Protected view disables all listed controls except the mail
        /// merge button. E-invoice controls are also disabled while the wizard runs. addExportArea
        /// needs a non-empty export area on the current sheet, while clear, show and the
        /// export-area scope need only a non-empty one.
        /// </summary>
        public bool GetButtonEnabled(IRibbonControl Control)
        {
            switch (Control.Id)
            {
                case "fairbrieftButton":
                    return (AddIn is IWordAddIn && ((IWordAddIn)AddIn).IsMailMergeReady());
                case "saveButton":
                case "saveUAButton":
                case "saveHybridButton":
                    return !AddIn.IsProtectedView();
                case "einvoiceCreate":
                case "einvoiceExamplesButton":
                case "einvoiceFormatButton":
                case "viewEInvoiceWizardButton":
                    return !AddIn.IsProtectedView() && AddIn is IEInvoiceAddIn && !((IEInvoiceAddIn)AddIn).IsWizardActive();
                case "selectAreaButton":
                case "sheetBookMenu":
                    return !AddIn.IsProtectedView() && AddIn is IExcelAddIn;
                case "addExportArea":
                    return !AddIn.IsProtectedView() && AddIn is IExcelAddIn
                        && ((IExcelAddIn)AddIn).ExportAreaBelongsToCurrentSheet()
                        && !((IExcelAddIn)AddIn).IsExportAreaEmpty();
                case "clearExportArea":
                case "showExportArea":
                case "selectedExportArea":
                    return !AddIn.IsProtectedView() && AddIn is IExcelAddIn && !((IExcelAddIn)AddIn).IsExportAreaEmpty();
                default:
                    throw new ExceptionLog("Missing getEnabled logic for " + Control.Id);
            }
        }

        /// <summary>
        /// Switches Office to this add-in's tab by its qualified Id; both strings must match the
        /// tab and namespace in the ribbon XML.
        /// </summary>
        public void ActivateTab()
        {
            RibbonUI.ActivateTabQ("ALVAVEXRibbonTab", "de.alvavex"); //OfficeControl ID
        }

        /// <summary>
        /// Returns visibility for each Id; an unlisted Id throws. Content groups show only while
        /// ShowRibbon is true, and the restore group only while it is false, each further limited
        /// to the host types it serves. The custom customers menu also needs the wizard option and
        /// at least one alias.
        /// </summary>
        public bool GetButtonVisibility(IRibbonControl Control)
        {
            switch (Control.Id)
            {
                case "saveUAButton":
                    return (this.BrewerSettings.ViewPdfUaButton && AddIn is IWordAddIn);
                case "customCustomers":
                    return (this.BrewerSettings.ViewEInvoiceWizard && AddIn is IEInvoiceAddIn && this.BrewerSettings.InvoiceAliases.Count > 0);
                case "minimizeButton":
                    return !AddIn.OnlyALVAVEXAddin();
                case "RestoreBrewerGroup":
                    return !ShowRibbon;

                case "ContentGroupCreation":
                    return ShowRibbon;
                case "CreationSettingsGroup":
                    return AddIn is IExcelAddIn && ShowRibbon;
                case "OptionsGroupPowerPoint":
                    return AddIn is IPowerPointAddIn && ShowRibbon;
                case "ContentGroupForms":
                    return AddIn is IWordAddIn && ShowRibbon;
                case "EInvoiceWizardGroup":
                    return this.BrewerSettings.ViewEInvoiceWizard && AddIn is IEInvoiceAddIn && ShowRibbon;
                case "ContentGroupGeneral":
                    return ShowRibbon;
                default:
                    throw new ExceptionLog("Missing getVisible logic for " + Control.Id);
            }
        }

        /// <summary>
        /// Builds the dynamic menu markup for custom invoice aliases: one button per alias, with Id
        /// and label escaped for XML, each wired back to OnEInvoiceAction and GetEInvoiceImage. For
        /// example, an alias named "A&amp;B" gets the label "A&amp;amp;B". Hosts without e-invoice
        /// support get an empty string.
        /// </summary>
        public string GetCustomCustomers(IRibbonControl control)
        {
            if (AddIn is IEInvoiceAddIn)
            {
                String Content = @"<menu xmlns=""http://schemas.microsoft.com/office/2006/01/customui"" >";
                foreach (var Alias in BrewerSettings.InvoiceAliases)
                {
                    Content += @"<button id=""" + System.Security.SecurityElement.Escape(Alias.Id) + @""" label=""" + System.Security.SecurityElement.Escape(Alias.Name) + @""" onAction=""OnEInvoiceAction"" getImage=""GetEInvoiceImage"" />";
                }
                Content += "</menu>";
                return Content;
            }
            return "";
        }

        /// <summary>
        /// The switch key is the leading run of letters of the Id, plus any underscores right after
        /// it, so Ids with other suffixes share an image; for example, "saveButton2" resolves to
        /// "saveButton". Unlisted keys are logged and throw. The presentation and scope images
        /// depend on current state, so they need invalidating when that state changes.
        /// </summary>
        public Bitmap GetButtonImage(IRibbonControl Control)
        {
            Regex GroupId = new Regex(@"^[A-Za-z]+(_)*", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            switch (GroupId.Matches(Control.Id)[0].ToString())
            {
                case "EInvoiceWizardGroup":
                    return this.Manager.GetBitmap("einvoice_edit");

                case "fairbrieftButton":
                    return this.Manager.GetBitmap("fairbrieft");
                case "saveButton":
                    return this.Manager.GetBitmap("save");
                case "saveUAButton":
                    return this.Manager.GetBitmap("pdf_ua");
                case "saveHybridButton":
                    return this.Manager.GetBitmap("save_hybrid");
                case "formConverterButton":
                    return this.Manager.GetBitmap("convert");
                case "helpButton":
                    return this.Manager.GetBitmap("help");
                case "settingsButton":
                    return this.Manager.GetBitmap("settings");
                case "aboutButton":
                    return this.Manager.GetBitmap("information");
                case "aboutFBButton":
                    return this.Manager.GetBitmap("information");

                case "ContentGroupCreation":
                    return this.Manager.GetBitmap("save");
                case "CreationSettingsGroup":
                    return this.Manager.GetBitmap("sheet_book");
                case "sheetBookMenu":
                    return this.Manager.GetBitmap("sheet_book");
                case "ContentGroupForms":
                    return this.Manager.GetBitmap("convert");
                case "ContentGroupGeneral":
                    return this.Manager.GetBitmap("settings");
                case "FairbrieftGroup":
                    return this.Manager.GetBitmap("fairbrieft");

                case "einvoiceDocuButton":
                    return this.Manager.GetBitmap("help");
                case "einvoiceExamplesButton":
                    return this.Manager.GetBitmap("information");
                case "einvoiceFormatButton":
                    return this.Manager.GetBitmap("einvoice_format");
                case "viewEInvoiceWizardButton":
                    return this.Manager.GetBitmap("einvoice_edit");
                case "einvoiceCreate":
                    return this.Manager.GetBitmap("einvoice_create");
                case "embedVideosButton":
                    return this.Manager.GetBitmap("embed_videos");
                case "presentationModeButton":
                    return PresentationModeChecked ? this.Manager.GetBitmap("presentation_mode_disable")
                        : this.Manager.GetBitmap("presentation_mode_enable");
                case "selectAreaButton":
                    return this.Manager.GetBitmap("select_area");
                case "defineExportArea":
                    return this.Manager.GetBitmap("select_area_smaller");
                case "clearExportArea":
                    return this.Manager.GetBitmap("remove_area_smaller");
                case "showExportArea":
                    return this.Manager.GetBitmap("show_area_smaller");
                case "addExportArea":
                    return this.Manager.GetBitmap("add_area_smaller");
                case "minimizeButton":
                    return this.Manager.GetBitmap("collapse_brewer");
                case "restoreButton":
                    return this.Manager.GetBitmap("restore_brewer");

                // The scope items show a selected or unselected check depending on the scope the
                // Excel host reports.
                case "wholeWorkbook":
                    return (((IExcelAddIn)AddIn).GetSelectedSheetBookMenu() != SheetBookMenu.WholeWorkbook) ?
                        this.Manager.GetBitmap("check_not_selected") : this.Manager.GetBitmap("check_selected");
                case "activeWorksheet":
                    return (((IExcelAddIn)AddIn).GetSelectedSheetBookMenu() != SheetBookMenu.CurrentSheet) ?
                        this.Manager.GetBitmap("check_not_selected") : this.Manager.GetBitmap("check_selected");
                case "selectedWorksheets":
                    return (((IExcelAddIn)AddIn).GetSelectedSheetBookMenu() != SheetBookMenu.SelectedSheets) ?
                        this.Manager.GetBitmap("check_not_selected") : this.Manager.GetBitmap("check_selected");
                case "selectedExportArea":
                    return (((IExcelAddIn)AddIn).GetSelectedSheetBookMenu() != SheetBookMenu.SelectedExportArea) ?
                        this.Manager.GetBitmap("check_not_selected") : this.Manager.GetBitmap("check_selected");
                case "sheetAsOnePageButton":
                    return this.Manager.GetBitmap("sheet_as_one_page");
                default:
                    QuickLogger.LogError("Missing image to load for button " + Control.Id);
                    throw new NotImplementedException("Missing image to load for button " + Control.Id);
            }
        }

        /// <summary>
        /// Returns the label for each Id; an unlisted Id throws. The format button shows the
        /// current format's description, except in protected view or for hosts without e-invoice
        /// support, where a fixed label is used.
        /// </summary>
        public String GetButtonLabel(IRibbonControl Control)
        {
            switch (Control.Id)
            {
                case "fairbrieftButton":
                    return this.Manager.GetString("RibbonMailingSendLetter");

                case "ContentGroupCreation":
                    return this.Manager.GetString("RibbonGroupCreation");
                case "CreationSettingsGroup":
                    return this.Manager.GetString("RibbonCreationSettingsGroup");
                case "OptionsGroupPowerPoint":
                    return this.Manager.GetString("RibbonOptionsGroup");
                case "ContentGroupForms":
                    return this.Manager.GetString("RibbonGroupForms");
                case "ContentGroupGeneral":
                    return this.Manager.GetString("RibbonGroupGeneral");

                case "saveButton":
                    return this.Manager.GetString("RibbonSaveButtonLabel");
                case "saveUAButton":
                    return this.Manager.GetString("RibbonSaveUAButtonLabel");
                case "saveHybridButton":
                    return this.Manager.GetString("RibbonSaveHybridButtonLabel");
                case "formConverterButton":
                    return this.Manager.GetString("RibbonFormFieldsLabel");
                case "helpButton":
                    return this.Manager.GetString("RibbonHelpLabel");
                case "settingsButton":
                    return this.Manager.GetString("RibbonGeneralSettingsLabel");
                case "aboutButton":
                    return this.Manager.GetString("RibbonInfoLabel");
                case "aboutFBButton":
                    return this.Manager.GetString("RibbonInfoLabel");

                case "addFormCheckBox":
                    return this.Manager.GetString("RibbonCheckBoxLabel");
                case "addFormRadioButton":
                    return this.Manager.GetString("RibbonRadioButtonLabel");
                case "addFormEditBox":
                    return this.Manager.GetString("RibbonEditLabel");
                case "addFormSignature":
                    return this.Manager.GetString("RibbonSignatureLabel");

                case "einvoiceDocuButton":
                    return this.Manager.GetString("RibbonEInvoiceDocumentation");
                case "einvoiceExamplesButton":
                    return this.Manager.GetString("RibbonEInvoiceExamples");
                case "einvoiceCreate":
                    return this.Manager.GetString("RibbonEInvoiceCreate");
                case "viewEInvoiceWizardButton":
                    return this.Manager.GetString("RibbonEInvoicePrepare");
                case "EInvoiceWizardGroup":
                    return this.Manager.GetString("RibbonEInvoiceGroupTitle");
                case "embedVideosButton":
                    return this.Manager.GetString("RibbonEmbedVideos");
                case "presentationModeButton":
                    return this.Manager.GetString("RibbonPresentationMode");
                case "einvoiceFormatButton":
                    if (!AddIn.IsProtectedView())
                    {
                        if (AddIn is IEInvoiceAddIn EInvoiceAddIn)
                        {
                            return EInvoiceAddIn.GetCurrentEInvoiceFormat().GetDescription();
                        }
                    }
                    return this.Manager.GetString("RibbonEInvoiceFormat");
                case "customCustomers":
                    return this.Manager.GetString("RibbonEInvoiceCustomCustomers");
                case "selectAreaButton":
                    return this.Manager.GetString("RibbonDefineExportAreaLabel");
                case "defineExportArea":
                    return this.Manager.GetString("RibbonDefineExportAreaLabel");
                case "clearExportArea":
                    return this.Manager.GetString("RibbonClearExportAreaLabel");
                case "showExportArea":
                    return this.Manager.GetString("RibbonShowExportAreaLabel");
                case "addExportArea":
                    return this.Manager.GetString("RibbonAddExportAreaLabel");
                case "sheetBookMenu":
                    return this.Manager.GetString("RibbonSheetBookLabel");
                case "activeWorksheet":
                    return this.Manager.GetString("RibbonActiveWorksheet");
                case "wholeWorkbook":
                    return this.Manager.GetString("RibbonWholeWorkbook");
                case "selectedWorksheets":
                    return this.Manager.GetString("RibbonSelectedSheets");
                case "selectedExportArea":
                    return this.Manager.GetString("RibbonSelectedExportArea");
                case "sheetAsOnePageButton":
                    return this.Manager.GetString("sheetAsOnePageButtonLabel");
                case "minimizeButton":
                    return this.Manager.GetString("RibbonMinimize");
                case "restoreButton":
                    return this.Manager.GetString("RibbonRestore");
                default:
                    throw new ExceptionLog("Missing label for button " + Control.Id);
            }
        }

        /// <summary>
        /// Returns the tooltip for each Id; an unlisted Id throws. The presentation mode tip
        /// changes with PresentationModeChecked.
        /// </summary>
        public string GetButtonLabelTip(IRibbonControl Control)
        {
            switch (Control.Id)
            {
                case "formsButton":
                    return this.Manager.GetString("RibbonGroupMoreOptions");
                case "einvoiceOptions":
                    return this.Manager.GetString("RibbonGroupMoreOptions");
                case "saveButton":
                    return this.Manager.GetString("RibbonSaveButtonLabelTip");
                case "saveUAButton":
                    return this.Manager.GetString("RibbonSaveButtonLabelTip");
                case "saveHybridButton":
                    return this.Manager.GetString("RibbonSaveHybridButtonLabelTip");
                case "formConverterButton":
                    return this.Manager.GetString("RibbonFormFieldsLabelTip");
                case "helpButton":
                    return this.Manager.GetString("RibbonHelpLabelTip");
                case "settingsButton":
                    return this.Manager.GetString("RibbonGeneralSettingsLabelTip");
                case "aboutButton":
                    return this.Manager.GetString("RibbonInfoLabelTip");
                case "aboutFBButton":
                    return this.Manager.GetString("RibbonInfoFBLabelTip");

                case "addFormCheckBox":
                    return this.Manager.GetString("RibbonCheckBoxLabelTip");
                case "addFormRadioButton":
                    return this.Manager.GetString("RibbonRadioButtonLabelTip");
                case "addFormEditBox":
                    return this.Manager.GetString("RibbonEditLabelTip");
                case "addFormSignature":
                    return this.Manager.GetString("RibbonSignatureLabelTip");

                case "einvoiceDocuButton":
                    return this.Manager.GetString("RibbonEInvoiceDocumentationTip");
                case "embedVideosButton":
                    return this.Manager.GetString("RibbonEmbedVideosTip");
                case "presentationModeButton":
                    return PresentationModeChecked ?
                        this.Manager.GetString("RibbonPresentationDisableTip")
                        : this.Manager.GetString("RibbonPresentationEnableTip");
                case "minimizeButton":
                    return this.Manager.GetString("RibbonMinimize");
                case "restoreButton":
                    return this.Manager.GetString("RibbonRestore");
                default:
                    throw new ExceptionLog("Missing label tip for button " + Control.Id);
            }
        }

        /// <summary>
        /// Makes Office re-query every callback of this ribbon; used where many controls change at
        /// once.
        /// </summary>
        public void InvalidateAll()
        {
            this.RibbonUI.Invalidate();
        }

        #region IRibbonExtensibility Members

        /// <summary>
        /// Returns the same markup whatever ribbonID Office passes.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            return GetResourceText(this.RibbonFile);
        }

        #endregion

        #region Ribbon Callbacks

        /// <summary>
        /// Office passes the ribbon UI here once the markup is loaded. This must happen before any
        /// invalidate method in this class is called.
        /// </summary>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.RibbonUI = ribbonUI;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Scans the assembly's manifest resources for an ordinal, case-insensitive name match and
        /// returns the full text of the first match, or null when none matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
