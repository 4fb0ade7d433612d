/*
 * Declares the Excel side of the e-invoice contract: it chooses what to export, such as the whole
 * workbook, the current sheet, the selected sheets or an export area. It also manages that area
 * and handles formula cells for one sheet at a time.
 */
using System.Collections.Generic;

namespace AddinRibbon
{
    /// <summary>
    /// These are the choices that SelectSheetBookMenu takes and GetSelectedSheetBookMenu returns.
    /// </summary>
    public enum SheetBookMenu
    {
        WholeWorkbook = 0,
        CurrentSheet = 1,
        SelectedSheets = 2,
        SelectedExportArea = 3
    }

    /// <summary>
    /// It has no access modifier, so it is internal, unlike its public base interface.
    /// </summary>
    interface IExcelAddIn : IEInvoiceAddIn
    {
        string GetDstFilename();
        List<string> GetSheetsList(); 
        List<string> GetSelectedSheetsList();
        SheetBookMenu GetSelectedSheetBookMenu();
        void SelectSheetBookMenu(SheetBookMenu selection);
        void DefineExportArea();
        void AddExportArea();
        void ClearExportArea();
        void ShowExportArea();
        bool IsExportAreaEmpty();
        bool ExportAreaBelongsToCurrentSheet();
        void ProcessFormulas(string sh);
        void MarkSpecialCell(string sh);
        void FetchFormulaCells(string sh);
        /// <summary>
        /// It takes a list of strings, where MarkSpecialCell takes a single string.
        /// </summary>
        void UnMarkSpecialCell(List<string> shList);
        bool CheckIfAnyFormulaOnCurrentSheet();
        string FormulaCellsProperty();
        void SetSheetAsOnePage(bool Pressed);
    }
}
