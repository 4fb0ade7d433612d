namespace Alvavex.Wrappers.BrewerApi
{
    /// <summary>
    /// Numeric error codes the engine can report. Every member has an explicit value, so reordering
    /// the members does not change any code. The values run without gaps from 20000 to 20042, and
    /// each is one more than the member above it. A newly reported code should take the next free
    /// number rather than reuse an existing one, since two members with equal values would make one
    /// of them indistinguishable when converting a number back to a name.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Unknown is the lowest value, 20000. It is not the enum default: default(ErrorType) is 0,
        /// which matches no member here. An uninitialised ErrorType therefore shows as "0", not as
        /// Unknown.
        /// </summary>
        Unknown = 20000,
        HOCRReading = 20001,
        TextFormats = 20002,
        HOCRWriting = 20003,
        IPLGenericError = 20004,
        Runtime = 20005,
        PDFCOS = 20006,
        PDFParserGeneric = 20007,
        License = 20008,
        PDFValidationGeneric = 20009,
        IOWrite = 20010,
        PasswordNotAccepted = 20011,
        Unsupported = 20012,
        PdFunction = 20013,
        IORead = 20014,
        JOB = 20015,
        LibraryLoad = 20016,
        BrewerSettingsReader = 20017,
        BrewerConversionErrorGeneric = 20018,
        BrewerPropertyError = 20019,
        PropertyValueParseError = 20020,
        ZUGFeRDXMLGenericError = 20021,
        Updator2GenericError = 20022,
        AIGenericError = 20023,
        IO = 20024,
        Printer = 20025,
        TextOverlay = 20026,
        BrewerApiJobError = 20027,
        /// <summary>
        /// UserCancel is reported through the same code range as real failures. Callers that want
        /// to tell a cancelled job apart from a failed one need to compare against this member
        /// explicitly.
        /// </summary>
        UserCancel = 20028,
        BrewerUILoadError = 20029,
        LibJpegError = 20030,
        Encryption = 20031,
        ImageToolboxComponentLimitReached = 20032,
        PdfSemanticError = 20033,
        PdfAttachment = 20034,
        ImageToolboxSegmentOnlyBackground = 20035,
        InvoiceTooboxErrorGeneric = 20036,
        InvoiceTooboxErrorValidation = 20037,
        InvoiceTooboxErrorSEPA = 20038,
        JsonParse = 20039,
        SSL = 20040,
        Signing = 20041,
        /// <summary>
        /// Member names, including their spelling, are part of the public surface of this enum.
        /// Renaming one breaks any caller that refers to it by name or parses it with Enum.Parse,
        /// even though its numeric value stays the same.
        /// </summary>
        CertifictePasswordNotAccepted = 20042
    }
}
