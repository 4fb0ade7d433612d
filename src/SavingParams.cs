using System.Collections.Generic;
using Alvavex.Wrappers.BrewerApi;

namespace AddinRibbon
{
    /// <summary>
    /// What one save gathers from the host before the engine job runs.
    /// </summary>
    public class SavingParams
    {
        public bool UAOutput { get; set; }
        public string TempPath { get; set; }
        public string ExportedPDF { get; set; }
        public string DocName { get; set; }
        public string DstFilename { get; set; }
        public string DstDirectory { get; set; }
        public string HybridSource { get; set; }
        public string ParentProcessID { get; set; }

        /// <summary>
        /// Host-specific job properties, applied after the fixed ones.
        /// </summary>
        public Dictionary<AlvavexProperty, string> AdditionalSettings { get; } = new Dictionary<AlvavexProperty, string>();
    }
}
