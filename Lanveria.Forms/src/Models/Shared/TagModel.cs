namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// One tag of a shared media file, as the image info screen lists it.
    /// </summary>
    public class TagModel : BaseModel
    {
        public TagModel(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; set; }
    }
}
