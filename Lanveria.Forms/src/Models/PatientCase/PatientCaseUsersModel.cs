/*
 * Declares an empty model that adds nothing to BaseModel.
 */
namespace Lanveria.Forms.Models.PatientCase
{
    public class PatientCaseUsersModel : BaseModel
    {
        public PatientCaseUsersModel()
        { }
    }
}
