// Stand-ins for the host add-ins of Word, Excel and PowerPoint, which implement the add-in
// contracts and create the Ribbon inside Office. Each prints every request that Ribbon makes of
// it, keeps it in Requests, and keeps the state that Ribbon reads back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows;
using SimpleJSON;

namespace AddinRibbon.Example
{
    internal abstract class HostAddIn : IAlvavexPdfBrewerAddIn
    {
        public readonly List<string> Requests = new List<string>();
        public bool ProtectedView;
        public readonly Ribbon Ribbon;

        protected HostAddIn()
        {
            // The Ribbon gets this before any derived constructor body runs. Derived field
            // initializers, such as Format, have already run by then.
            this.Ribbon = new Ribbon(CultureInfo.CurrentUICulture, this);
        }

        protected void Say(string Request)
        {
            this.Requests.Add(Request);
            Console.WriteLine("  " + this.GetType().Name + ": " + Request);
        }

        public abstract string GetName();

        /// <summary>
        /// Returns only a path under TempPath; no file is written, here or in GetHybridSource.
        /// </summary>
        public string GetPDF(string TempPath, bool ExportFormFields)
        {
            this.Say("export the PDF" + (ExportFormFields ? " with form fields" : ""));
            return Path.Combine(TempPath, "export.pdf");
        }

        public bool IsProtectedView()
        {
            return this.ProtectedView;
        }

        public string GetHybridSource(string TempPath)
        {
            this.Say("copy the hybrid source");
            return Path.Combine(TempPath, this.GetName());
        }

        public void AddFormField(FormField Field)
        {
            this.Say("add form field " + Field);
        }

        public void AddCustomInfo(JSONObject Node)
        {
            this.Say("add custom info " + Node);
        }

        public JSONObject FormFieldsInfo()
        {
            return new JSONObject();
        }

        /// <summary>
        /// Finish runs even when Continue throws. Continue always gets an empty object.
        /// </summary>
        public void CheckUACompliance(ResourceManager Manager, Action<JSONObject> Continue, Action Finish)
        {
            this.Say("check PDF/UA compliance");
            try
            {
                Continue(new JSONObject());
            }
            finally
            {
                Finish();
            }
        }

        /// <summary>
        /// Dialog must not be null, since its title is read.
        /// </summary>
        public void CenterWindowOnClient(Window Dialog)
        {
            this.Say("center " + Dialog.Title);
        }

        public bool OnlyALVAVEXAddin()
        {
            return false;
        }

        public int GetHWND()
        {
            return 0;
        }
    }

    internal abstract class EInvoiceHostAddIn : HostAddIn, IEInvoiceAddIn
    {
        /// <summary>
        /// Taken from the settings singleton when the host is built, so it holds whatever that
        /// singleton holds at that moment.
        /// </summary>
        public EInvoiceFormat Format = SettingsReader.Instance.InvoiceType;
        public bool PaneVisible;
        public bool PaneFails;
        public bool WizardActive;
        /// <summary>
        /// There is only one listener; SetEInvoicePaneListener replaces the previous one.
        /// </summary>
        private Action PaneListener;

        public bool IsInvoiceReady()
        {
            return true;
        }

        public bool GetEInvoicePaneVisibility()
        {
            return this.PaneVisible;
        }

        /// <summary>
        /// A pane that fails to load throws InvalidOperationException, as the real one does.
        /// </summary>
        public void ToggleEInvoicePaneView()
        {
            // Throws before PaneVisible or the listener is touched, so a failed load leaves the
            // pane state as it was.
            if (this.PaneFails)
            {
                this.Say("pane failed to load");
                throw new InvalidOperationException("The e-invoice pane failed to load.");
            }
            this.SetEInvoicePaneVisibility(!this.PaneVisible);
        }

        public void SetEInvoicePaneVisibility(bool State)
        {
            // The state is set before the listener runs, so a listener that reads
            // GetEInvoicePaneVisibility sees the new value. The listener runs even when the state
            // does not change.
            this.PaneVisible = State;
            this.Say(State ? "show the e-invoice pane" : "hide the e-invoice pane");
            this.PaneListener?.Invoke();
        }

        public void NavigateToEInvoiceDocumentation()
        {
            this.Say("open the e-invoice documentation");
        }

        public void NavigateToEInvoiceExample(EInvoiceFormat Format)
        {
            this.Say("open the example of " + Format);
        }

        public EInvoiceFormat GetCurrentEInvoiceFormat()
        {
            return this.Format;
        }

        /// <summary>
        /// Hwnd, wb and sh are ignored; only the format is kept.
        /// </summary>
        public void SetCurrentEInvoiceFormat(EInvoiceFormat Format, int Hwnd = 0, string wb = null, string sh = null)
        {
            this.Format = Format;
            this.Say("use e-invoice format " + Format);
        }

        public void SetEInvoicePaneListener(Action Handler)
        {
            this.PaneListener = Handler;
        }

        /// <summary>
        /// ReAttempt is never called.
        /// </summary>
        public void ReportEInvoiceErrors(Action ReAttempt, JSONArray Array)
        {
            this.Say("report e-invoice errors " + Array);
        }

        public bool IsWizardActive()
        {
            return this.WizardActive;
        }

        public void CancelWizard()
        {
            this.WizardActive = false;
            this.Say("cancel the wizard");
        }

        public void StopEInvoiceWorkflow()
        {
            this.Say("stop the e-invoice workflow");
        }

        public void InitPane()
        {
            this.Say("set up the e-invoice pane");
        }
    }

    internal class WordHostAddIn : EInvoiceHostAddIn, IWordAddIn
    {
        public bool MailMergeReady;
        public bool UAPaneVisible;

        public override string GetName()
        {
            return "Letter.docx";
        }

        public bool IsMailMergeReady()
        {
            return this.MailMergeReady;
        }

        public void CustomMailMerge(ResourceManager Manager)
        {
            this.Say("start the mail merge of letters");
        }

        /// <summary>
        /// Unlike the e-invoice pane, the UA pane records no request and has no listener.
        /// </summary>
        public void ToggleUAPaneView()
        {
            this.SetUAPaneVisibility(!this.UAPaneVisible);
        }

        public void SetUAPaneVisibility(bool State)
        {
            this.UAPaneVisible = State;
        }

        public bool GetUAPaneVisibility()
        {
            return this.UAPaneVisible;
        }
    }

    internal class ExcelHostAddIn : EInvoiceHostAddIn, IExcelAddIn
    {
        public SheetBookMenu Selection;
        /// <summary>
        /// Empty means no export area. It must not be null, since IsExportAreaEmpty reads its
        /// Length.
        /// </summary>
        public string ExportArea = "";
        public bool ExportAreaOnOtherSheet;

        public override string GetName()
        {
            return "Invoice.xlsx";
        }

        public string GetDstFilename()
        {
            return "Invoice.pdf";
        }

        public List<string> GetSheetsList()
        {
            return new List<string> { "Sheet1", "Sheet2" };
        }

        public List<string> GetSelectedSheetsList()
        {
            return new List<string> { "Sheet1" };
        }

        public SheetBookMenu GetSelectedSheetBookMenu()
        {
            return this.Selection;
        }

        public void SelectSheetBookMenu(SheetBookMenu selection)
        {
            this.Selection = selection;
            this.Say("export " + selection);
        }

        public void DefineExportArea()
        {
            this.ExportArea = "A1:D20";
            this.Say("define the export area " + this.ExportArea);
        }

        public void AddExportArea()
        {
            // Appends to what is there: after DefineExportArea this gives "A1:D20;F1:G5", and on
            // an empty area ";F1:G5".
            this.ExportArea += ";F1:G5";
            this.Say("add to the export area: " + this.ExportArea);
        }

        public void ClearExportArea()
        {
            this.ExportArea = "";
            this.Say("clear the export area");
        }

        public void ShowExportArea()
        {
            this.Say("show the export area " + this.ExportArea);
        }

        public bool IsExportAreaEmpty()
        {
            return this.ExportArea.Length == 0;
        }

        public bool ExportAreaBelongsToCurrentSheet()
        {
            // Inverted: false in ExportAreaOnOtherSheet means the area is on the current sheet.
            return !this.ExportAreaOnOtherSheet;
        }

        /// <summary>
        /// The formula hooks do nothing, and CheckIfAnyFormulaOnCurrentSheet always answers false.
        /// </summary>
        public void ProcessFormulas(string sh)
        {
        }

        public void MarkSpecialCell(string sh)
        {
        }

        public void FetchFormulaCells(string sh)
        {
        }

        public void UnMarkSpecialCell(List<string> shList)
        {
        }

        public bool CheckIfAnyFormulaOnCurrentSheet()
        {
            return false;
        }

        /// <summary>
        /// An empty JSON object, as text.
        /// </summary>
        public string FormulaCellsProperty()
        {
            return "{}";
        }

        public void SetSheetAsOnePage(bool Pressed)
        {
            this.Say(Pressed ? "print each sheet on one page" : "print sheets over several pages");
        }
    }

    internal class PowerPointHostAddIn : HostAddIn, IPowerPointAddIn
    {
        public override string GetName()
        {
            return "Slides.pptx";
        }

        public string GetStartingPage()
        {
            return "0";
        }

        public string GetTransitions()
        {
            return "[]";
        }

        /// <summary>
        /// Records the request but returns an empty string. ExtractPptMedia and
        /// LoopThroughRichMedia do nothing.
        /// </summary>
        public string GetRichMedia(string TempPath)
        {
            this.Say("extract the videos");
            return "";
        }

        public void ExtractPptMedia(string TempPath)
        {
        }

        public string LoopThroughRichMedia(string TempPath)
        {
            return "";
        }
    }
}
