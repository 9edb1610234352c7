using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Nethereum.Hex.HexTypes;
using NFTMarket.Customer.Web.Client.Razor.Globals;
using NFTMarket.Customer.Web.Client.Razor.Globals.Enums;
using NFTMarket.Customer.Web.Client.Razor.Models;
using NFTMarket.Customer.Web.Client.Razor.Processors;
using System.Globalization;
using System.Numerics;
using System.Text.Json;

namespace NFTMarket.Customer.Web.Client.Razor.Components
{
    /// <summary>
    /// Generic bound input that renders one of several control kinds chosen by InputType, each
    /// followed by a validation message for the bound field.
    /// </summary>
    public class PrivezoInput<TModel> : InputBase<TModel>
    {
        private List<string> _tags;

        [Inject]
        private IComponentsProcessor ComponentsProc { get; set; }

        /// <summary>
        /// The scale and number type list are not read by the members shown here.
        /// </summary>
        private readonly int _floatingDecimalScale = 10;
        private readonly List<Type> _numberTypes = new List<Type>()
        {
            typeof(int), typeof(short), typeof(long), typeof(decimal), typeof(double), typeof(float)
        };
        private FieldIdentifier _fieldIdentifier;

        /// <summary>
        /// This is to disable the input if the form is readonly.
        /// </summary>
        [CascadingParameter]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// This defines what type of input this will be.
        /// </summary>
        [Parameter]
        public ControlType InputType { get; set; } = ControlType.TextBox;

        /// <summary>
        /// If this is null the label will not be displayed.
        /// To fill this you just need to give a string to the component
        /// <code>
        /// &lt;Input InputType="ControlType.TextBox"&gt;
        ///     &lt;Label&gt;
        ///         Name
        ///     &lt;/Label&gt;
        /// &lt;/Input>
        /// </code>
        /// </summary>
        [Parameter]
        public RenderFragment Label { get; set; }

        /// <summary>
        /// The description to be placed below the control label
        /// </summary>
        [Parameter]
        public RenderFragment LabelDescription { get; set; }

        /// <summary>
        /// To create textarea just give flag InputType="ControlType.TextArea"
        /// </summary>
        [Parameter]
        public int Rows { get; set; } = 5;

        /// <summary>
        /// This defines if the input is text only or input control
        /// </summary>
        [Parameter]
        public bool IsTextOnly { get; set; }

        /// <summary>
        /// This defines a callback that invokes when a tag is selected
        /// </summary>
        [Parameter]
        public EventCallback<List<string>> OnSelectTags { get; set; }

        /// <summary>
        /// This defines the placeholder text within the control
        /// </summary>
        [Parameter]
        public string Placeholder { get; set; }

        /// <summary>
        /// This defines the footer text below the control
        /// </summary>
        [Parameter]
        public string FooterText { get; set; }

        /// <summary>
        /// This defines if duplicate tags are allowed or not
        /// </summary>
        [Parameter]
        public bool AllowDuplicates { get; set; }

        /// <summary>
        /// Use this to set the html editor mode.
        /// </summary>
        [Parameter]
        public HtmlEditorMode HtmlEditorMode { get; set; } = HtmlEditorMode.Inline;

        /// <summary>
        /// Determines whether the editor sits in a window
        /// or the entire screen
        /// </summary>
        [Parameter]
        public bool IsFullPage { get; set; }

        /// <summary>
        /// Use this to set a custom css for HTML editor.
        /// </summary>
        [Parameter]
        public string HtmlEditorCssFile { get; set; }

        /// <summary>
        /// The URL where images will be uploaded.
        /// </summary>
        [Parameter]
        public string ImageUploadUrl { get; set; } = "/api/imageuploader";

        /// <summary>
        /// Use this to set the width of the switch input.
        /// </summary>
        [Parameter]
        public SwitchWidth SwitchWidth { get; set; }

        /// <summary>
        /// Use this to make the switch shorter 
        /// </summary>
        [Parameter]
        public bool SwitchIsShort { get; set; }

        /// <summary>
        /// Use this to choose the text to show on the On part of the switch.
        /// Defaults to On.
        /// </summary>
        [Parameter]
        public string SwitchOnText { get; set; } = "On";

        /// <summary>
        /// Use this to choose the text to show on the Off part of the switch.
        /// Defaults to Off.
        /// </summary>
        [Parameter]
        public string SwitchOffText { get; set; } = "Off";


        /// <summary>
        /// Use this to raise the event when a file is input changed.
        /// You can get the files from the event args
        /// </summary>
        [Parameter]
        public EventCallback<InputFileChangeEventArgs> OnFileInputChange { get; set; }

        /// <summary>
        /// Maximum size of the file to be uploaded.
        /// Defaults to 20KB.
        /// </summary>
        [Parameter]
        public int MaxFileInputMessageSize { get; set; } = 20480;

        /// <summary>
        /// The buffer size of the file input allowed.
        /// Defaults to 1MB of size.
        /// </summary>
        [Parameter]
        public int MaxFileInputBufferSize { get; set; } = 1048576;

        /// <summary>
        /// Setting Tags also refreshes SelectedTags with a JSON array of TagifyData; null is
        /// serialised as an empty array, but the getter still returns null.
        /// </summary>
        [Parameter]
        public List<string> Tags
        {
            get => _tags;
            set
            {
                SelectedTags = JsonSerializer.Serialize(value is null ? new List<TagifyData>() : value.Select(a => new TagifyData { Value = a }).ToList());
                _tags = value;
            }
        }
        [Parameter] public EventCallback<List<string>> TagsChanged { get; set; }

        private Action<List<string>> GetTagifyAction { get; set; }

        public string SelectedTags { get; set; }

        /// <summary>
        /// Generated once per component instance, so the label's "for" and the text or date-range
        /// input id stay paired across re-renders.
        /// </summary>
        public string TxtForId { get; } = $"txt{Guid.NewGuid():N}";

        /// <summary>
        /// This tells if the input is disabled or enabled
        /// </summary>
        public bool IsDisabled => AdditionalAttributes != null && AdditionalAttributes.ContainsKey("disabled");

        /// <summary>
        /// A unique id for the input control
        /// </summary>
        public string InputId { get; private set; }

        /// <summary>
        /// An element reference to the input control
        /// </summary>
        public ElementReference InputElement { get; set; }

        /// <summary>
        /// Not set or read by the members shown here.
        /// </summary>
        public string OptionalText { get; set; }

        protected override void OnInitialized()
        {
            // Needs ValueExpression, which InputBase requires for bound use; without it the field
            // identifier cannot be built.
            _fieldIdentifier = FieldIdentifier.Create(ValueExpression);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Runs only after the first render because the element id and the date-range
                // script both need the rendered DOM. The render that follows gives the switch its
                // id.
                await CreateComponent();
                StateHasChanged();
            }
        }

        protected override bool TryParseValueFromString(string value, out TModel result, out string validationErrorMessage)
        {
            // Parsing uses the current culture, so decimal and date separators follow the user's
            // locale.
            if (BindConverter.TryConvertTo<TModel>(value, CultureInfo.CurrentCulture, out var parsedValue))
            {
                result = parsedValue;
                validationErrorMessage = null;
                return true;
            }
            else
            {
                result = default;
                // Shown through the ValidationMessage added after each control, for example "Price
                // field isn't valid." for a field named Price.
                validationErrorMessage = $"{FieldIdentifier.FieldName} field isn't valid.";
                return false;
            }
        }

        private async Task CreateComponent()
        {
            // Callback for the tag editor: it stores the new tags, which also rebuilds
            // SelectedTags, and then notifies two-way binding through TagsChanged.
            GetTagifyAction = async (List<string> tags) =>
            {
                Tags = tags;
                await TagsChanged.InvokeAsync(Tags);
            };
            // InputElement is never captured in BuildRenderTree, so its Id is normally empty and a
            // fresh "inp…" id is generated.
            if (string.IsNullOrWhiteSpace(InputElement.Id))
            {
                // InputId is only set after the first render, so the switch and its label's "for"
                // attribute have no id on that first render until the component renders again.
                InputId = $"inp{Guid.NewGuid():N}";
            }
            else
            {
                InputId = InputElement.Id;
            }
            if (InputType == ControlType.DateRangePicker)
            {
                // Targets TxtForId, which is the id the date-range branch gives its text box.
                await ComponentsProc.DateRangePickerCreate(TxtForId);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Hidden, Switch, Checkbox and RadioButton each return early without the label and
            // wrapper markup used by the other types; sequence numbers stay distinct across
            // branches so diffing does not confuse elements from different control types.
            if (InputType == ControlType.Hidden)
            {
                builder.OpenElement(0, "input");
                builder.AddAttribute(1, "type", "hidden");
                AddValueBinding(builder, 2, "value");
                builder.CloseElement();
                builder.AddMarkupContent(4, "\n    ");
                AddValidationMessage(builder, 5);
                return;
            }

            if (InputType == ControlType.Switch)
            {
                // If either text is blank the plain v2 switch is used; only when both are set does
                // the v1 switch get data-on and data-off.
                if (string.IsNullOrWhiteSpace(SwitchOnText) || string.IsNullOrWhiteSpace(SwitchOffText))
                {
                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "switcher switcher--v2 m-2");
                    builder.OpenElement(9, "input");
                    builder.AddAttribute(10, "type", "checkbox");
                    // A caller's own id replaces InputId, and the label then links to nothing.
                    builder.AddAttribute(11, "id", InputId);
                    builder.AddMultipleAttributes(11, AdditionalAttributes);
                    AddValueBinding(builder, 12, "checked");
                    builder.CloseElement();
                    builder.AddMarkupContent(14, "\n            ");
                    builder.OpenElement(15, "label");
                    builder.AddAttribute(16, "for", InputId);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(17, "div");
                    builder.AddAttribute(18, "class", "switcher switcher--v1 w-25 m-2");
                    builder.OpenElement(19, "input");
                    builder.AddAttribute(20, "type", "checkbox");
                    builder.AddAttribute(21, "data-on", SwitchOnText);
                    builder.AddAttribute(22, "data-off", SwitchOffText);
                    builder.AddAttribute(23, "id", InputId);
                    builder.AddMultipleAttributes(23, AdditionalAttributes);
                    AddValueBinding(builder, 24, "checked");
                    builder.CloseElement();
                    builder.AddMarkupContent(26, "\n            ");
                    builder.OpenElement(27, "label");
                    builder.AddAttribute(28, "for", InputId);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                AddValidationMessage(builder, 29);
                return;
            }

            if (InputType == ControlType.Checkbox)
            {
                builder.OpenElement(31, "label");
                // Disabled styling follows only the presence of a "disabled" key in the splatted
                // attributes, whatever its value.
                builder.AddAttribute(32, "class", "form-checkbox-label " + (IsDisabled ? "disabled" : string.Empty));
                builder.OpenElement(33, "input");
                builder.AddAttribute(34, "class", "form-checkbox-field");
                builder.AddAttribute(35, "type", "checkbox");
                builder.AddMultipleAttributes(36, AdditionalAttributes);
                AddValueBinding(builder, 37, "checked");
                builder.CloseElement();
                builder.AddMarkupContent(39, "\n        <i class=\"form-checkbox-button\"></i>\n        ");
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "text");
                builder.OpenElement(42, "span");
                builder.AddContent(43, Label);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(44, "\n    ");
                AddValidationMessage(builder, 45);
                return;
            }

            if (InputType == ControlType.RadioButton)
            {
                builder.OpenElement(47, "label");
                builder.AddAttribute(48, "class", "form-radio-label " + (IsDisabled ? "disabled" : string.Empty));
                builder.OpenElement(49, "input");
                builder.AddAttribute(50, "class", "form-radio-field");
                builder.AddAttribute(51, "type", "radio");
                builder.AddMultipleAttributes(52, AdditionalAttributes);
                // Bound to a bool like the checkbox: checked follows it, and selecting the radio
                // sets it (a radio's change event carries its value, not checked).
                builder.AddAttribute(53, "checked", BindConverter.FormatValue(CurrentValue));
                builder.AddAttribute(54, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => CurrentValue = (TModel)(object)true));
                builder.SetUpdatesAttributeName("checked");
                builder.CloseElement();
                builder.AddMarkupContent(55, "\n        <i class=\"form-radio-button\"></i>\n        ");
                builder.OpenElement(56, "span");
                builder.AddAttribute(57, "class", "text");
                builder.AddContent(58, Label);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(59, "\n    ");
                AddValidationMessage(builder, 60);
                return;
            }

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "single-item");
            if (Label != null)
            {
                builder.OpenElement(64, "div");
                builder.AddAttribute(65, "class", "item-title-wrapper");
                builder.OpenElement(66, "div");
                builder.AddAttribute(67, "class", "item-title");
                builder.OpenElement(68, "label");
                builder.AddAttribute(69, "for", TxtForId);
                builder.AddContent(70, Label);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            if (LabelDescription != null)
            {
                builder.OpenElement(71, "span");
                builder.AddAttribute(72, "class", "item-description");
                builder.AddContent(73, LabelDescription);
                builder.CloseElement();
            }
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "item-inner-content");
            if (InputType == ControlType.FileInput)
            {
                builder.OpenComponent<InputFile>(76);
                // The file input is not bound to CurrentValue; the selected files only reach the
                // caller through OnFileInputChange.
                builder.AddAttribute(77, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFileInputChange));
                builder.AddMultipleAttributes(78, AdditionalAttributes);
                builder.CloseComponent();
            }
            else if (InputType == ControlType.TextArea)
            {
                builder.OpenElement(79, "textarea");
                builder.AddAttribute(80, "type", "text");
                builder.AddAttribute(81, "rows", Rows);
                builder.AddAttribute(82, "placeholder", Placeholder);
                builder.AddMultipleAttributes(83, AdditionalAttributes);
                // class is added after the splatted attributes, so it overrides any caller "class"
                // and always keeps form-control plus the validation CssClass.
                builder.AddAttribute(84, "class", "form-control " + CssClass);
                AddValueBinding(builder, 85, "value");
                builder.CloseElement();
            }
            else if (InputType == ControlType.DateRangePicker)
            {
                builder.OpenElement(87, "input");
                builder.AddAttribute(88, "type", "text");
                builder.AddAttribute(89, "id", TxtForId);
                builder.AddAttribute(90, "placeholder", Placeholder);
                builder.AddMultipleAttributes(91, AdditionalAttributes);
                // The class privezo-datetime-range and the TxtForId id are both set here for the
                // date-range control created in CreateComponent.
                builder.AddAttribute(92, "class", "form-control privezo-datetime-range " + CssClass);
                AddValueBinding(builder, 93, "value");
                builder.CloseElement();
            }
            else if (InputType == ControlType.Password)
            {
                builder.OpenElement(95, "input");
                builder.AddAttribute(96, "type", "password");
                builder.AddAttribute(97, "placeholder", Placeholder);
                builder.AddMultipleAttributes(98, AdditionalAttributes);
                builder.AddAttribute(99, "class", "form-control " + CssClass);
                AddValueBinding(builder, 100, "value");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(102, "input");
                builder.AddAttribute(103, "type", "text");
                builder.AddAttribute(104, "id", TxtForId);
                builder.AddAttribute(105, "placeholder", Placeholder);
                builder.AddMultipleAttributes(106, AdditionalAttributes);
                builder.AddAttribute(107, "class", "form-control " + CssClass);
                AddValueBinding(builder, 108, "value");
                builder.CloseElement();
            }
            AddValidationMessage(builder, 110);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses two sequence numbers, sequence and sequence + 1, so callers leave a gap after each
        /// binding. A "checked" box writes CurrentValue; text goes through CurrentValueAsString,
        /// which parses it and, when it does not parse, puts the parse message on the field. Both
        /// notify the EditContext.
        /// </summary>
        private void AddValueBinding(RenderTreeBuilder builder, int sequence, string attributeName)
        {
            if (attributeName == "checked")
            {
                builder.AddAttribute(sequence, attributeName, BindConverter.FormatValue(CurrentValue));
                builder.AddAttribute(sequence + 1, "onchange", EventCallback.Factory.CreateBinder<TModel>(this, value => CurrentValue = value, CurrentValue));
            }
            else
            {
                builder.AddAttribute(sequence, attributeName, CurrentValueAsString);
                builder.AddAttribute(sequence + 1, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString));
            }
            // Lets the renderer update this attribute in place when the DOM value changes, keeping
            // the UI and the bound value in step.
            builder.SetUpdatesAttributeName(attributeName);
        }

        /// <summary>
        /// Uses two sequence numbers, sequence and sequence + 1; the For expression lets the
        /// message show errors from both validators and from parsing for this field.
        /// </summary>
        private void AddValidationMessage(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<ValidationMessage<TModel>>(sequence);
            builder.AddAttribute(sequence + 1, "For", ValueExpression);
            builder.CloseComponent();
        }
    }
}
