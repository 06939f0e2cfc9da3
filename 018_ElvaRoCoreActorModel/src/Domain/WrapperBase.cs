/*
 * Base for objects that pair a core-domain value (wrapper) with a library object (wrapped) behind
 * a single interface. It requires both to be non-null and exposes them as read-only properties. It
 * implements the standard dispose pattern: explicit disposal disposes whichever of the two is
 * IDisposable, and a flag stops this from running twice.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Domain;

internal abstract class WrapperBase<TWrapper, TWrapped> : IWrapper<TWrapper, TWrapped> {
   private bool isDisposed;
   private readonly TWrapper wrapper;
   private readonly TWrapped wrapped;

   protected WrapperBase(TWrapper wrapper, TWrapped wrapped) {
      ArgumentNullException.ThrowIfNull(wrapper);
      ArgumentNullException.ThrowIfNull(wrapped);
      this.wrapper = wrapper;
      this.wrapped = wrapped;
   }

   public TWrapper Wrapper => wrapper;
   public TWrapped Wrapped => wrapped;

   public virtual void Dispose() {
      Dispose(true);
      // Disposal has already released the two objects, so the finalizer is skipped.
      GC.SuppressFinalize(this);
   }

   /// <summary>
   /// The finalizer passes false, so it never touches the two objects, which may already have been
   /// finalized. It only sets the flag.
   /// </summary>
   ~WrapperBase() {
      Dispose(false);
   }

   protected virtual void Dispose(bool isDisposing) {
      // Repeated Dispose calls return here, so neither object is disposed twice.
      if (isDisposed) {
         return;
      }

      if (isDisposing) {
         if (wrapper is IDisposable disposableWrapper) {
            disposableWrapper.Dispose();
         }

         if (wrapped is IDisposable disposableWrapped) {
            disposableWrapped.Dispose();
         }
      }

      isDisposed = true;
   }

   /// <summary>
   /// Subclasses call this before using the wrapped objects, to throw ObjectDisposedException once
   /// disposal has run.
   /// </summary>
   protected void ThrowIfDisposed() {
      if (isDisposed) {
         throw new ObjectDisposedException(GetType().FullName);
      }
   }
}
