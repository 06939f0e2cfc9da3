namespace System;

public static class UriExtensions
{
   public static Uri ToHttp(this Uri uri)
   {
      if (uri.Scheme == Uri.UriSchemeHttps)
      {
         UriBuilder builder = new(uri)
         {
            Scheme = Uri.UriSchemeHttp,
         };

         // Clearing the port drops the HTTPS default 443 so the result uses the HTTP default port;
         // explicit ports are kept.
         if (uri.IsDefaultPort)
         {
            builder.Port = -1;
         }

         return builder.Uri;
      }

      return uri;
   }
}
