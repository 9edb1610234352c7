/*
 * Groups the option sets that the UI components take as parameters, covering sizes, themes,
 * dropdown layout, dialog and toast kinds and search filters. Each enum keeps C#'s implicit
 * numbering, so its first member is its default value.
 */
namespace NFTMarket.Customer.Web.Client.Razor.Globals.Enums
{
    public enum CopyIcon
    {
        None,
        Copy,
        Clipboard
    }

    public enum ModalSize
    {
        Medium,
        Small,
        Large
    }

    public enum DrawerSize
    {
        Regular,
        Full,
        Half
    }

    public enum GridSize
    {
        Default,
        Small
    }

    public enum ButtonSize
    {
        Default,
        Small,
        ExtraSmall,
        Large,
        Medium,
        ExtraLarge
    }

    public enum SwitchWidth
    {
        Small,
        Medium,
        Large
    }

    public enum HtmlEditorMode
    {
        Classic,
        Inline,
        Balloon,
        BalloonAlways
    }

    /// <summary>
    /// The header dropdowns turn Left into no extra class and Right into an end-alignment menu
    /// class.
    /// </summary>
    public enum DropDownMenuAlign
    {
        Left,
        Right
    }

    public enum DropDownMenuDirection
    {
        Down,
        Up
    }

    /// <summary>
    /// The first member, Small, is the type's default, while the header dropdowns default their
    /// MenuSize parameter to Normal, which adds no size class.
    /// </summary>
    public enum DropDownMenuSize
    {
        Small,
        Normal,
        Large
    }

    public enum DropDownMenuItemType
    {
        Button,
        Link
    }

    public enum ModalLocation
    {
        Center,
        Top
    }

    public enum AlertModalType
    {
        Success,
        Info,
        Warning,
        Error
    }

    public enum DatePickerType
    {
        Date,
        Time,
        DateTime
    }

    /// <summary>
    /// DropDownAccount passes Info to its toast after copying the wallet address.
    /// </summary>
    public enum ToastType
    {
        Success,
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Button colour themes; PrivezoButton and PrivezoButtonLink map each to its CSS class.
    /// </summary>
    public enum Theme
    {
        None,
        Primary,
        Success,
        Warning,
        Danger,
        GrayLight,
        GrayDark,
        White,
        DarkOutline,
        GrayOutline,
        GrayWithOutline,
        WithIcon
    }

    public enum SearchNftItemFilter
    {
        Curation,
        BuyNow,
        OpenForOffers,
        PriceRange,
        Collections,
        Users,
        Tags,
        Reset
    }
}
