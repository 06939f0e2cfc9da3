using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class UpdateNode : IUpdateNode
    {
        /// <summary>
        /// Parameters and Errors are separate lists, so one update can report both.
        /// </summary>
        public IReadOnlyList<IParameter> Parameters { get; set; }
        public IReadOnlyList<ParameterException> Errors { get; set; }
        public int EcuResets { get; set; }
    }
}
