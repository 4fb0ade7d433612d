namespace AddinRibbon
{
    /// <summary>
    /// A customer's own name for an e-invoice format, shown in the custom customers menu; Id is
    /// the menu entry's control ID.
    /// </summary>
    public class InvoiceAlias
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public EInvoiceFormat Format { get; set; }
    }
}
