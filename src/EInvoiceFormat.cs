/*
 * Lists the e-invoice formats, each tagged with a Description attribute giving its display name
 * and version; the values run from 0 to 8 without gaps.
 */
using System.ComponentModel;

namespace AddinRibbon
{
    public enum EInvoiceFormat
    {
        /// <summary>
        /// The Description text can be read by reflection to show a label in place of the member
        /// name.
        /// </summary>
        [Description("ZUGFeRD 1.0 Basic")]
        ZUGFeRD10Basic = 0,
        [Description("ZUGFeRD 1.0 Comfort")]
        ZUGFeRD10Comfort = 1,
        [Description("ZUGFeRD 2.1 Basic")]
        ZUGFeRD21Basic = 2,
        [Description("ZUGFeRD 2.1 Comfort")]
        ZUGFeRD21Comfort = 3,
        [Description("XRechnung 1.2.2")]
        XRechnung122 = 4,
        [Description("XRechnung 2.0")]
        XRechnung200 = 5,
        /// <summary>
        /// The Factur-X member names leave out the version, which appears only in the Description.
        /// </summary>
        [Description("Factur-X 1.0.5 Basic")]
        FacturXBasic=6,
        [Description("Factur-X 1.0.5 Comfort")]
        FacturXComfort=7,
        [Description("FatturaPA")]
        FatturaPA=8
    }
}
