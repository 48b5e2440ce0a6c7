/*
 * Holds one adjustment, AppFontSize, and derives three font sizes from it through
 * FontSizes.Adjust. Setting it raises PropertyChanged for itself and for all three derived sizes,
 * because those have no backing fields of their own and bindings would otherwise keep stale
 * values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Lanveria.XamarinForms.Controls.Stylesheets
{
    /// <summary>
    /// Base of the view models: views bind their font sizes to SmallFontSize, DefaultFontSize and
    /// MediumFontSize, which follow AppFontSize.
    /// </summary>
    public abstract class BaseFontSizes : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts from FontSizes.BaseAdjustmentSize as it is when the object is created; later
        /// changes to that static do not reach this instance.
        /// </summary>
        private double _appFontSize = FontSizes.BaseAdjustmentSize;

        public event PropertyChangedEventHandler PropertyChanged;

        public double AppFontSize
        {
            get { return _appFontSize; }
            set
            {
                _appFontSize = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(SmallFontSize));
                OnPropertyChanged(nameof(DefaultFontSize));
                OnPropertyChanged(nameof(MediumFontSize));
            }
        }

        /// <summary>
        /// For example, AppFontSize 7 gives 12 + (7 − 5) × 2 = 16, and AppFontSize 3 gives 8.
        /// </summary>
        public double SmallFontSize => FontSizes.Adjust(FontSizes.Small, AppFontSize);

        public double DefaultFontSize => FontSizes.Adjust(FontSizes.Default, AppFontSize);

        public double MediumFontSize => FontSizes.Adjust(FontSizes.Medium, AppFontSize);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
