// Stand-ins for Syncfusion: licence registration (takes the key and grants nothing) and the
// SfRating control (a plain rating view with its Value and value-changed events; no renderer).
using System;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

namespace Syncfusion.SfRating.XForms
{
    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(object value) => Value = value;
        public object Value { get; }
    }

    public class SfRating : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRating), 0d,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfRating)b).ValueChanged?.Invoke(b, new ValueEventArgs(n)));

        public static readonly BindableProperty ItemCountProperty = BindableProperty.Create(nameof(ItemCount), typeof(int), typeof(SfRating), 5);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int ItemCount
        {
            get => (int)GetValue(ItemCountProperty);
            set => SetValue(ItemCountProperty, value);
        }

        public event EventHandler<ValueEventArgs> ValueChanged;
        public event EventHandler<ValueEventArgs> ValueChangeCompleted;

        /// <summary>What a tap on a star does: sets the value and ends the change.</summary>
        public void Rate(double value)
        {
            Value = value;
            ValueChangeCompleted?.Invoke(this, new ValueEventArgs(value));
        }
    }
}
