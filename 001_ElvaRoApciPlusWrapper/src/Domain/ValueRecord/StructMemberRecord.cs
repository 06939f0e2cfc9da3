namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class StructMemberRecord : IStructMemberRecord
    {
        /// <summary>
        /// The member's value may be any record kind, which allows nested structs.
        /// </summary>
        public IValueRecord ValueRecord { get; set; }
        public string Identifier { get; set; }
        public string Caption { get; set; }
    }
}
