/*
 * Declares e-invoice support for a host: the visibility of the e-invoice pane, the choice of the
 * current format, errors reported as a SimpleJSON array, and a wizard and workflow that can be
 * cancelled or stopped.
 */
using System;
using System.Resources;

namespace AddinRibbon
{
    public interface IEInvoiceAddIn
    {
        bool IsInvoiceReady();
        bool GetEInvoicePaneVisibility();
        void ToggleEInvoicePaneView();
        void SetEInvoicePaneVisibility(bool State);
        void NavigateToEInvoiceDocumentation();
        void NavigateToEInvoiceExample(EInvoiceFormat Format);
        EInvoiceFormat GetCurrentEInvoiceFormat();
        /// <summary>
        /// Hwnd defaults to 0, and wb and sh default to null, so a caller may pass only the format.
        /// </summary>
        void SetCurrentEInvoiceFormat(EInvoiceFormat Format, int Hwnd=0, string wb=null, string sh=null );
        void SetEInvoicePaneListener(Action Handler);
        /// <summary>
        /// ReAttempt is a callback that is passed along with the error array.
        /// </summary>
        void ReportEInvoiceErrors(Action ReAttempt, SimpleJSON.JSONArray Array);
        bool IsWizardActive();
        void CancelWizard();
        void StopEInvoiceWorkflow();
        void InitPane();
    }

}
