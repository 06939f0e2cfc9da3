#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Software;
    using Newtonsoft.Json;

    /// <summary>
    ///     Input to the Write Node step.
    /// </summary>
    public class WriteNodeInput : ValueObjectBase<WriteNodeInput, IWriteNodeInput>, IWriteNodeInput
    {
        /// <summary>
        /// Keeps a parameterless constructor for serializers and object initializers.
        /// </summary>
        public WriteNodeInput()
        {
        }

        /// <summary>
        /// The package reference is stored as given, without a null check; ProgrammingScriptId
        /// stays null.
        /// </summary>
        public WriteNodeInput(INodeProgrammingPackage nodeProgrammingPackage) : this()
        {
            this.NodeProgrammingPackage = nodeProgrammingPackage;
        }

        /// <summary>
        ///     Gets the node programming package.
        /// </summary>
        [JsonConverter(typeof(NodeProgrammingPackageConverter))]
        public INodeProgrammingPackage? NodeProgrammingPackage { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IWriteNodeInput.ProgrammingScriptId" />
        /// </summary>
        public string? ProgrammingScriptId { get; set; }
    }
}
