using System.Windows.Input;

namespace Lanveria.Forms.Models
{
    /// <summary>
    /// One entry of a pop-up menu: its icon glyph, its text, the command it runs and the object
    /// the command is run with.
    /// </summary>
    public class ThreadMenuModel : BaseModel
    {
        public string MenuIcon { get; set; }

        public string Name { get; set; }

        public ICommand Command { get; set; }

        public object CommandObject { get; set; }
    }
}
