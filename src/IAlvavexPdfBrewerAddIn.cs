/*
 * Declares what a host add-in must provide for PDF export: the PDF, the hybrid source for a temp
 * path, form fields and custom info as SimpleJSON objects, and UA checks.
 */
using System.Windows;
using System.Resources;
using SimpleJSON;
using System;

namespace AddinRibbon
{
    public interface IAlvavexPdfBrewerAddIn 
    {
        string GetPDF(string TempPath, bool ExportFormFields);

        string GetName();

        bool IsProtectedView();

        string GetHybridSource(string TempPath);

        void AddFormField(FormField Field);

        void AddCustomInfo(JSONObject Node);

        JSONObject FormFieldsInfo();

        /// <summary>
        /// Results reach the caller through callbacks: Continue receives a JSONObject, and Finish
        /// takes no arguments.
        /// </summary>
        void CheckUACompliance(ResourceManager Manager, Action<JSONObject> Continue, Action Finish);

        void CenterWindowOnClient(Window Dialog);

        bool OnlyALVAVEXAddin();

       /// <summary>
       /// The window handle is returned as an int.
       /// </summary>
       int GetHWND();
    }
}
