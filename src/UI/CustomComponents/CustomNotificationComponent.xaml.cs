/*
 * Code-behind for a StackLayout notification item that exposes a date string and an open command
 * as bindable properties, so a view model can bind to them.
 */
using System.Windows.Input;

namespace MiriRo.UI.CustomComponents
{
    public partial class CustomNotificationComponent : StackLayout
    {
        public CustomNotificationComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Date is a plain string, so any formatting happens before binding; while unset it reads
        /// as null.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create("Date", typeof(string), typeof(CustomNotificationComponent));
        public string Date
        {
            get => (string)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Defaults to TwoWay binding, so a command assigned on the component is pushed back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty OpenCommandProperty = BindableProperty.Create(
            "OpenCommand",
            typeof(ICommand),
            typeof(CustomNotificationComponent),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnTapCommandPropertyChanged);

        public ICommand OpenCommand
        {
            get => (ICommand)GetValue(OpenCommandProperty);
            set => SetValue(OpenCommandProperty, value);
        }

        /// <summary>
        /// Runs after OpenCommand changes and acts only when the new value is a command, so
        /// clearing the property to null is not handled here.
        /// </summary>
        private static void OnTapCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CustomNotificationComponent component && newValue is ICommand command)
            {
                component.OpenCommand = command;
            }
        }
    }
}
