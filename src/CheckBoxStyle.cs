/*
 * The two marks a check box can show: check or cross.
 */
namespace AddinRibbon
{
    public enum CheckBoxStyle
    {
        Check = 0,
        Cross = 1,
    }
}
