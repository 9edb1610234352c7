// Stand-in for the third-party package Blazored.FluentValidation, written from this project's callers.
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation
{
    /// <summary>
    /// Validates the model of the surrounding EditForm with its FluentValidation validator: the
    /// IValidator registered for the model type, else the model class's public nested validator
    /// class. Does nothing for a model that has neither.
    /// </summary>
    public class FluentValidationValidator : ComponentBase, IDisposable
    {
        private EditContext? editContext;
        private IValidator? validator;
        private ValidationMessageStore? messages;

        [CascadingParameter]
        private EditContext? CurrentEditContext { get; set; }

        [Inject]
        private IServiceProvider Services { get; set; } = default!;

        protected override void OnParametersSet()
        {
            if (CurrentEditContext == editContext)
            {
                return;
            }

            Unsubscribe();
            editContext = CurrentEditContext;
            validator = editContext == null ? null : FindValidator(editContext.Model);
            if (editContext != null && validator != null)
            {
                messages = new ValidationMessageStore(editContext);
                editContext.OnValidationRequested += OnValidationRequested;
                editContext.OnFieldChanged += OnFieldChanged;
            }
        }

        /// <summary>
        /// Finds the validator of the model's type, from the services or the model's nested types.
        /// </summary>
        private IValidator? FindValidator(object model)
        {
            var validatorType = typeof(IValidator<>).MakeGenericType(model.GetType());
            if (Services.GetService(validatorType) is IValidator registered)
            {
                return registered;
            }

            var nested = model.GetType().GetNestedTypes()
                .FirstOrDefault(t => !t.IsAbstract && !t.ContainsGenericParameters && validatorType.IsAssignableFrom(t));
            return nested == null ? null : (IValidator?)Activator.CreateInstance(nested);
        }

        /// <summary>
        /// Validates the whole model, on submit.
        /// </summary>
        private void OnValidationRequested(object? sender, ValidationRequestedEventArgs e)
        {
            var result = validator!.Validate(new ValidationContext<object>(editContext!.Model));
            messages!.Clear();
            foreach (var error in result.Errors)
            {
                messages.Add(new FieldIdentifier(editContext.Model, error.PropertyName), error.ErrorMessage);
            }
            editContext.NotifyValidationStateChanged();
        }

        /// <summary>
        /// Validates the changed property only.
        /// </summary>
        private void OnFieldChanged(object? sender, FieldChangedEventArgs e)
        {
            var field = e.FieldIdentifier;
            if (!ReferenceEquals(field.Model, editContext!.Model))
            {
                return;
            }

            var context = ValidationContext<object>.CreateWithOptions(editContext.Model, o => o.IncludeProperties(field.FieldName));
            var result = validator!.Validate(context);
            messages!.Clear(field);
            foreach (var error in result.Errors.Where(r => r.PropertyName == field.FieldName))
            {
                messages.Add(field, error.ErrorMessage);
            }
            editContext.NotifyValidationStateChanged();
        }

        private void Unsubscribe()
        {
            if (editContext != null && messages != null)
            {
                messages.Clear();
                editContext.OnValidationRequested -= OnValidationRequested;
                editContext.OnFieldChanged -= OnFieldChanged;
                editContext.NotifyValidationStateChanged();
            }
            messages = null;
        }

        public void Dispose() => Unsubscribe();
    }
}
