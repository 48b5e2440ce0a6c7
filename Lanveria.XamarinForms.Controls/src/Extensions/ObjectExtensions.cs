/*
 * Extension methods that test any value for null; they also work when called on a null reference.
 */
namespace Lanveria.XamarinForms.Controls.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object value)
        {
            return value == null;
        }

        public static bool IsNotNull(this object value)
        {
            return value != null;
        }
    }
}
