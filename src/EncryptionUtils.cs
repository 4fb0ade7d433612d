namespace AddinRibbon
{
    /// <summary>
    /// By the owner's rule this holds no working decoder: GlobalUnprotect hands the protected
    /// value on unchanged. The licence stays in force, since the engine refuses it.
    /// </summary>
    public static class EncryptionUtils
    {
        public static string GlobalUnprotect(string Protected)
        {
            return Protected;
        }
    }
}
