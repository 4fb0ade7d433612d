/*
 * Two severities for e-invoice problems: a warning or an error.
 */
namespace AddinRibbon
{
    public enum EInvoiceErrorCategory
    {
        Warning = 0,
        Error = 1
    }
}
