// Stand-in for Office's ribbon interfaces (Microsoft.Office.Core in the Office interop assembly),
// which no registry serves: only the members that Ribbon calls. Office itself is the host that
// implements IRibbonUI and IRibbonControl.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Office asks the add-in for its ribbon XML through this interface.
    /// </summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>
    /// The loaded ribbon, handed to the onLoad callback.
    /// </summary>
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
        void ActivateTabQ(string ControlID, string Namespace);
    }

    /// <summary>
    /// The control a callback is asked for.
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }
}
