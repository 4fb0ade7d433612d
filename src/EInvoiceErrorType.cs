/*
 * Kinds of e-invoice problems, mostly a field value that fails a format check, such as a date,
 * IBAN or post code.
 */
namespace AddinRibbon
{
    public enum EInvoiceErrorType
    {
        InvalidDate = 0,
        InvalidMoney = 1,
        InvalidTaxPercent = 2,
        InvalidPostCode = 3,
        InvalidCountry = 4,
        InvalidTaxCode = 5,
        InvalidIBAN = 6,
        InvalidBIC = 7, 
        InvalidLineAmount = 8,
        NotMarked = 9,
        NotMarkedDefaulted = 10,
        Unknown = 11
    }
}
