/*
 * Wraps a single chassis id. The property is interface-typed, so ChassisIdConverter supplies the
 * concrete object when Json.NET reads it.
 */
namespace ProdComOnline.Types.Domain.Product
{
  using System;
  using ProdComOnline.Types.Infrastructure;

  using Newtonsoft.Json;
  using ProdComOnline.Types.JsonConverters;

  public class ProductId : ValueObjectBase<ProductId, IProductId>, IProductId, IEquatable<IProductId>
  {
    [JsonConverter(typeof(ChassisIdConverter))]
    public IChassisId ChassisId
    {
      get;
      set;
    }
  }
}
