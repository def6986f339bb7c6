using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using Diagnostics.Shared.Navigation;
using Diagnostics.Shared.Validation;

namespace Diagnostics.Views
{
    /// <summary>
    /// Turns a view model into the rows of its view: one for each value it exposes, with the
    /// validation result the view model holds for it beside it.
    /// </summary>
    public sealed class PropertyRowsConverter : IValueConverter
    {
        // What navigation, commands and validation expose rather than the page's values.
        private static readonly HashSet<string> Hidden = new HashSet<string>
        {
            "Parent", "Children", "IsCurrentView", "NavigationName", "NavigationSubheading", "HasValidInformation", "ValidationResult",
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is INotifyPropertyChanged viewModel))
            {
                return null;
            }
            return viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.GetIndexParameters().Length == 0 && !Hidden.Contains(property.Name) && !typeof(ICommand).IsAssignableFrom(property.PropertyType))
                .Select(property => new PropertyRow(viewModel, property))
                .ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A named value. A list is shown item by item: a view model by its own view, a page of the
    /// navigation by its name, a pair by its key and value, another object by its properties.
    /// </summary>
    public class ValueRow : INotifyPropertyChanged
    {
        private readonly string name;
        private readonly object value;

        public ValueRow(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Name => name;

        public virtual object Value => value;

        public virtual ValidationResult Result => null;

        public bool IsList => Value is IEnumerable && !(Value is string);

        public IEnumerable Items => IsList ? ((IEnumerable)Value).Cast<object>().Select(Display).ToList() : null;

        protected void OnChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));

        private static object Display(object item)
        {
            var type = item?.GetType();
            if (item == null || item is string || type.IsPrimitive || type.IsEnum)
            {
                return item;
            }
            if (item is INavigatableViewModel page)
            {
                return new ValueRow(page.NavigationName, page.NavigationSubheading);
            }
            if (item is INotifyPropertyChanged)
            {
                return item;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                return new ValueRow(type.GetProperty("Key").GetValue(item)?.ToString(), type.GetProperty("Value").GetValue(item));
            }
            return string.Join("; ", type.GetProperties().Where(property => property.GetIndexParameters().Length == 0)
                .Select(property => $"{property.Name}: {property.GetValue(item)}"));
        }
    }

    /// <summary>
    /// A property of a view model, following its changes.
    /// </summary>
    public sealed class PropertyRow : ValueRow
    {
        private readonly INotifyPropertyChanged owner;
        private readonly PropertyInfo property;

        public PropertyRow(INotifyPropertyChanged owner, PropertyInfo property) : base(property.Name, null)
        {
            this.owner = owner;
            this.property = property;
            owner.PropertyChanged += (sender, e) => OnChanged();
        }

        public override object Value => property.GetValue(owner);

        public override ValidationResult Result => (owner as ValidatableViewModel)?[property.Name];
    }
}
