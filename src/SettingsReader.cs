using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

namespace AddinRibbon
{
    /// <summary>
    /// The add-in's settings, read once from the "Addin" object of the per-user settings file
    /// that Ribbon writes. A missing or unparsable file, or a missing key, gives the defaults.
    /// </summary>
    public class SettingsReader
    {
        /// <summary>
        /// Created on first use of Instance, without locking. The file is not read again after
        /// that, so later changes reach the instance only through its setters.
        /// </summary>
        private static SettingsReader SingleInstance;

        public static SettingsReader Instance
        {
            get { return SettingsReader.SingleInstance ?? (SettingsReader.SingleInstance = new SettingsReader(SettingsReader.GlobalPath)); }
        }

        public static string GlobalPath
        {
            // The file sits under the user's roaming application data folder.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ALVAVEX software GmbH", "ALVAVEX pdf brewer", "Global.config.json.txt"); }
        }

        public bool AddinForms { get; private set; }
        public bool AddinEInvoice { get; private set; }
        public bool AddinPresentationMode { get; private set; }
        public EInvoiceFormat InvoiceType { get; set; }
        public string SelectedInvoice { get; private set; } = "";
        public string UIColorMain { get; private set; } = "";
        /// <summary>
        /// The payment means code of the e-invoice; 58 is the SEPA credit transfer.
        /// </summary>
        public int PaymentTypeCode { get; set; } = 58;
        public bool ViewPdfUaButton { get; private set; } = true;
        public bool ViewEInvoiceWizard { get; private set; }
        public List<InvoiceAlias> InvoiceAliases { get; } = new List<InvoiceAlias>();
        public CheckBoxStyle CheckBoxStyle { get; set; }

        internal SettingsReader(string Path)
        {
            JSONNode Addin = File.Exists(Path) ? JSON.Parse(File.ReadAllText(Path))?["Addin"] : null;
            // Anything but a JSON object under "Addin", such as an array, keeps every initializer
            // default.
            if (Addin == null || !Addin.IsObject)
            {
                return;
            }
            this.AddinForms = Addin["AddinForms"]?.AsBool ?? this.AddinForms;
            this.AddinEInvoice = Addin["AddinEInvoice"]?.AsBool ?? this.AddinEInvoice;
            this.AddinPresentationMode = Addin["AddinPresentationMode"]?.AsBool ?? this.AddinPresentationMode;
            // InvoiceType and CheckBoxStyle fall back to the enum value 0, not to their current
            // value. The cast checks no range, so an unknown number is kept as it is.
            this.InvoiceType = (EInvoiceFormat)(Addin["InvoiceType"]?.AsInt ?? 0);
            this.SelectedInvoice = Addin["SelectedInvoice"]?.Value ?? this.SelectedInvoice;
            this.UIColorMain = Addin["UIColorMain"]?.Value ?? this.UIColorMain;
            this.PaymentTypeCode = Addin["PaymentTypeCode"]?.AsInt ?? this.PaymentTypeCode;
            this.ViewPdfUaButton = Addin["ViewPdfUaButton"]?.AsBool ?? this.ViewPdfUaButton;
            this.ViewEInvoiceWizard = Addin["ViewEInvoiceWizard"]?.AsBool ?? this.ViewEInvoiceWizard;
            this.CheckBoxStyle = (CheckBoxStyle)(Addin["CheckBoxStyle"]?.AsInt ?? 0);
            // A missing alias list gives no aliases. Aliases are appended in file order.
            foreach (JSONNode Alias in Addin["InvoiceAliases"] ?? new JSONArray())
            {
                // An alias without a Format gets the enum value 0.
                this.InvoiceAliases.Add(new InvoiceAlias { Id = Alias["Id"]?.Value, Name = Alias["Name"]?.Value, Format = (EInvoiceFormat)(Alias["Format"]?.AsInt ?? 0) });
            }
        }
    }
}
