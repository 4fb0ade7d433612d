/*
 * Declares the Word contract, which adds mail merge and a UA pane to the e-invoice contract.
 */
using System.Resources;

namespace AddinRibbon
{
    public interface IWordAddIn : IEInvoiceAddIn
    {
        bool IsMailMergeReady();
        void CustomMailMerge(ResourceManager Manager);
        void ToggleUAPaneView();
        void SetUAPaneVisibility(bool State);
        bool GetUAPaneVisibility();
    }
}
