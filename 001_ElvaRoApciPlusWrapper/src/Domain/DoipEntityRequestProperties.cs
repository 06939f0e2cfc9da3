/*
 * Wraps one EntityRequestProperty Flags value for a Doip entity request.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DoipEntityRequestProperties : IDoipEntityRequestProperties
    {
        public EntityRequestProperty Flags { get; set; }
    }
}
