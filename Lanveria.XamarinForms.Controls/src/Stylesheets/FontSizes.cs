namespace Lanveria.XamarinForms.Controls.Stylesheets
{
    /// <summary>
    /// Font sizes in points at the neutral adjustment. The user's adjustment runs from 3 to 7;
    /// each step away from 5 moves every size by AdjustmentStep points.
    /// </summary>
    public static class FontSizes
    {
        public const double NeutralAdjustment = 5.0;
        public const double AdjustmentStep = 2.0;

        public const double Small = 12.0;
        public const double Default = 14.0;
        public const double Medium = 16.0;

        public static double BaseAdjustmentSize { get; set; } = NeutralAdjustment;

        public static double Adjust(double size, double adjustment)
        {
            return size + ((adjustment - NeutralAdjustment) * AdjustmentStep);
        }
    }
}
