/*
 * Classifies e-invoice items by whether they are required and whether a default applies.
 */
namespace AddinRibbon
{
    public enum EInvoiceItemType
    {
        Optional = 0,
        Mandatory = 1,
        MandatoryDefaulted = 2,
        MandatoryAlternate = 3,
        OptionalDefaulted = 4,
        MandatoryDependend=5
    }
}
