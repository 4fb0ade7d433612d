/*
 * The kinds of form field that AddFormField can be asked to add.
 */
namespace AddinRibbon
{
    public enum FormField
    {
        CheckBox = 0,
        RadioButton = 1,
        EditBox = 2,
        Signature = 3,
    }
}
