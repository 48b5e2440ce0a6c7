namespace Lanveria.Mobile.Mothership.Infrastructure.Validation
{
    public class MobileNumberValidation
    {
    }
}
