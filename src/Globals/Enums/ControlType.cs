/*
 * Lists the kinds of input control a field can use; None is the first member, so it is the value
 * of an unset ControlType.
 */
namespace NFTMarket.Customer.Web.Client.Razor.Globals.Enums
{
    public enum ControlType
    {
        None,
        TextBox,
        Switch,
        Number,
        Money,
        Percentage,
        DropDownList,
        DateTimePicker,
        DateRangePicker,
        TextArea,
        HtmlEditor,
        Password,
        FileInput,
        Checkbox,
        RadioButton,
        Hidden
    }
}
