/*
 * One entry of a slide-up menu: an icon glyph, a label and the command that runs when the entry is
 * tapped.
 */
using System.Windows.Input;

namespace Lanveria.Forms.Models.Shared
{
    public class SlideUpMenuModel : BaseModel
    {
        public string MenuIcon { get; set; }

        public string Name { get; set; }

        public ICommand Command { get; set; }
    }
}
