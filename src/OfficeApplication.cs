/*
 * Identifies the host application; only Word and Excel are listed.
 */
namespace AddinRibbon
{
    public enum OfficeApplication
    {
        Word = 0,
        Excel = 1
    }
}
