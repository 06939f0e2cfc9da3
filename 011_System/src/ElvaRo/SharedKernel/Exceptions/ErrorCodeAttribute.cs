/*
 * Numeric error code for one exception class; single use and not inherited by subclasses.
 */
namespace ElvaRo.SharedKernel.Exceptions;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class ErrorCodeAttribute : Attribute
{
   public ErrorCodeAttribute(UInt32 value)
   {
      this.Code = value;
   }

   public UInt32 Code { get; }
}
