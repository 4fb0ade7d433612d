using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace AddinRibbon
{
    /// <summary>
    /// The add-in's embedded strings in one culture, and its embedded images.
    /// </summary>
    public class CustomResourceManager : ResourceManager
    {
        private readonly Assembly Assembly;
        private readonly CultureInfo Culture;

        public CustomResourceManager(Assembly Assembly, CultureInfo Culture) : base("AddinRibbon.Strings", Assembly)
        {
            this.Assembly = Assembly;
            this.Culture = Culture;
        }

        public override string GetString(string Name)
        {
            return this.GetString(Name, this.Culture);
        }

        /// <summary>
        /// The embedded PNG of that name.
        /// </summary>
        public Bitmap GetBitmap(string Name)
        {
            return new Bitmap(this.Assembly.GetManifestResourceStream("AddinRibbon.Images." + Name + ".png"));
        }
    }
}
