using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Software;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// MainSoftwareSecurityData JSON converter
/// </summary>
public class MainSoftwareSecurityDataConverter : JsonConverterBase<IMainSoftwareSecurityData, MainSoftwareSecurityData> { }
