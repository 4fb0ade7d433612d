// Stand-in for the PDF engine's API job (the engine is the DLL that Ribbon.BrewerAPI names, which
// can't be had here). It keeps the properties set on it. The engine checks the licence, and this
// stand-in always refuses it: print() writes nothing and getError() answers ErrorType.License.
using System;
using System.Collections.Generic;
using AddinRibbon;

namespace Alvavex.Wrappers.BrewerApi
{
    public class AlvavexPdfbrewerApiJob : IDisposable
    {
        private readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
        private int Error;

        /// <summary>
        /// A member with a Description is set under that dotted name, the others under their own.
        /// </summary>
        public void setProperty(AlvavexProperty Property, string Value)
        {
            this.setProperty(Property.GetDescription(), Value);
        }

        public void setProperty(string Name, string Value)
        {
            this.Properties[Name] = Value;
        }

        /// <summary>
        /// A property that was never set answers the empty string.
        /// </summary>
        public string getProperty(AlvavexProperty Property)
        {
            string Value;
            return this.Properties.TryGetValue(Property.GetDescription(), out Value) ? Value : "";
        }

        public void start()
        {
            this.Error = 0;
        }

        public void print()
        {
            this.Error = (int)ErrorType.License;
        }

        public int getError()
        {
            return this.Error;
        }

        public void Dispose()
        {
        }
    }
}
