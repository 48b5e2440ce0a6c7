using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Profile
{
    /// <summary>
    /// One entry of the profile and help lists: icon glyph, text, the command a tap runs, and the
    /// text colour (the theme's text colour unless set).
    /// </summary>
    public class ProfileItemModel : BaseModel
    {
        public string Icon { get; set; }

        public string ItemName { get; set; }

        public ICommand ItemCommand { get; set; }

        public Color TextColor { get; set; } = (Color)Xamarin.Forms.Application.Current.Resources["TextColor"];
    }
}
