/*
 * Base for exceptions that carry an error code and a module name. Every constructor resolves both
 * from the runtime type, caches them per type, and copies them into Data.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace ElvaRo.SharedKernel.Exceptions;

[Serializable]
public abstract class ExceptionBase : Exception
{
   /// <summary>
   /// Maps each exception type to its code and its assembly name, shared by all instances and
   /// threads.
   /// </summary>
   private static readonly ConcurrentDictionary<Type, Tuple<UInt32, String>> errorCodeCache = [];

   protected ExceptionBase()
   {
      InitializeInstance();
   }

   protected ExceptionBase(String message)
      : base(message)
   {
      InitializeInstance();
   }

   protected ExceptionBase(String message, Exception innerException)
      : base(message, innerException)
   {
      InitializeInstance();
   }

   protected ExceptionBase(Exception innerException)
      : base(innerException.Message, innerException)
   {
      InitializeInstance();
   }

   public UInt32 ErrorCode { get; private set; }

   public String ModuleName { get; private set; }

   /// <summary>
   /// Runs inside the base constructor, so these values are set before a derived constructor body
   /// adds its own Data entries.
   /// </summary>
   private void InitializeInstance()
   {
      (UInt32 code, String name) = GetErrorInfo(GetType());
      ErrorCode = code;
      ModuleName = name;

      Data["ErrorCode"] = ErrorCode;
      Data["ModuleName"] = ModuleName;
   }

   private (UInt32, String) GetErrorInfo(Type type)
   {
      if (errorCodeCache.ContainsKey(type))
      {
         Tuple<UInt32, String> typeInfo = errorCodeCache[type];

         return (typeInfo.Item1, typeInfo.Item2);
      }

      // First throws InvalidOperationException when the concrete type lacks its own
      // ErrorCodeAttribute. With inherit: false, a subclass does not reuse its parent's code.
      ErrorCodeAttribute errorCode = type.GetCustomAttributes(inherit: false)
                                          .OfType<ErrorCodeAttribute>()
                                          .First();
      String moduleName = type.Assembly.GetName().Name;

      _ = errorCodeCache.TryAdd(type, new Tuple<UInt32, String>(errorCode.Code, moduleName));

      return (errorCode.Code, moduleName);
   }
}
