using DerConverter;
using DerConverter.Asn;
using DerConverter.Asn.KnownTypes;
using System;
using System.Collections;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
   /// <summary>
   /// Contains information about the result from the GetEndorsementKey-method.
   /// </summary>
   internal partial class EndorsementKeyResult : IEndorsementKeyResult
   {
      /// <summary>
      /// Version number for interpreting this string's format
      /// </summary>
      public byte EKData1FormatVersion { get; set; }
      /// <summary>
      /// DER data with format version 2 or 3 containing endorsement public key.
      /// </summary>
      public byte[] EKData2 { get; set; }
      /// <summary>
      /// DER data with format version 2 or 3 containing Endorsement Key signed by unit
      /// </summary>
      public byte[] EKData3 { get; set; }

      /// <summary>
      /// OID components of id-ecPublicKey; EKData2 must name this algorithm in its first OID.
      /// </summary>
      static readonly int[] EllipticCurvePublicKey = new[] { 1, 2, 840, 10045, 2, 1 };

      internal EndorsementKeyResult(byte ekData1FormatVersion, byte[] ekData2, byte[] ekData3)
      {
         EKData1FormatVersion = ekData1FormatVersion;
         EKData2 = ekData2;
         EKData3 = ekData3;
      }

      /// <summary>
      /// fills the result into the node
      /// </summary>
      /// <param name="node">Node to fill the value in</param>
      public void Fill(INode node)
      {
         node.EndorsementKeyResult = this;
      }

      /// <summary>
      /// Verifies that the signature supplied at EKData3 is correct over EKData2.
      /// </summary>
      /// <returns>true if signature in EKData3 could be verified over EKData2 public key</returns>
      public bool Validate()
      {
         // Any failure in decoding, a cast giving null, a wrong algorithm or curve, or in
         // verification is rethrown as EndorsementKeyValidationException; a signature that is well
         // formed but does not match returns false.
         try
         {
            DerAsnType pubkeyAsn = DerConvert.Decode(this.EKData2);
            DerAsnType signAsn = DerConvert.Decode(this.EKData3);
            // Structure is ASN.1 SEQUENCE[SEQUENCE[OID,OID],BIT STRING]
            DerAsnSequence KeySequence = pubkeyAsn as DerAsnSequence;
            DerAsnSequence OidSequence = KeySequence.Value[0] as DerAsnSequence;
            DerAsnObjectIdentifier KeyCurve = OidSequence.Value[0] as DerAsnObjectIdentifier;
            if (KeyCurve.Value.Length != EllipticCurvePublicKey.Length)
            {
               throw new Exception("Not an Elliptic Curve Public Key");
            }
            for (int i = 0; i < KeyCurve.Value.Length; ++i)
            {
               if (KeyCurve.Value[i] != EllipticCurvePublicKey[i])
               {
                  throw new Exception("Not an Elliptic Curve Public Key");
               }
            }
            DerAsnObjectIdentifier OidData = OidSequence.Value[1] as DerAsnObjectIdentifier;
            DerAsnBitString PublicKey = KeySequence.Value[1] as DerAsnBitString;
            // The second OID picks the curve, and only 1.3.132.0.34 is accepted.
            byte[] msPublicKey = GetMSPublicKey(OidData.Value, PublicKey);
            byte[] signature = GetSignature(signAsn);
            // The signature is checked over the full DER bytes of EKData2, including the key it
            // carries.
            return Verify(this.EKData2, signature, msPublicKey);
         }
         catch (Exception e)
         {
            throw new EndorsementKeyValidationException(e);
         }
      }

      static bool Verify(byte[] message, byte[] signature, byte[] pubkey)
      {
         ECParameters ecParams = ConvertPublicKeyToECParameters(pubkey);
         using (ECDsa eCDsa = ECDsa.Create(ecParams))
         {
            // VerifyData expects the signature as r followed by s (IEEE P1363), not as DER.
            return eCDsa.VerifyData(message, signature, HashAlgorithmName.SHA384);
         }
      }

      static ECParameters ConvertPublicKeyToECParameters(byte[] publicKey)
      {
         // Skips the 8-byte header written by GetMSPublicKey; for P-384 a 104-byte blob gives X as
         // bytes 8 to 55 and Y as bytes 56 to 103.
         ECParameters ecParameters = new ECParameters();
         ecParameters.Curve = ECCurve.NamedCurves.nistP384;
         ecParameters.Q = new ECPoint();
         ecParameters.Q.X = publicKey.Skip(8).Take(48).ToArray(); // E.g. EC1 takes the first 48 bytes (Get bytes 9-56)
         ecParameters.Q.Y = publicKey.Skip(56).ToArray(); // E.g. EC2 takes the last 48 bytes (Get bytes 57-104)
         return ecParameters;
      }

      // Microsoft data format for ECDsa key
      static byte[] GetMSPublicKey(int[] oid, DerAsnBitString data)
      {
         byte[] ID;
         byte[] MSLength;
         string ECOid = string.Join('.', oid.Select(v => v.ToString()).ToArray());
         if (ECOid == "1.3.132.0.34")
         {
            // The 4-byte curve tag and the little-endian coordinate length 0x30, which is 48 bytes
            // for P-384.
            ID = new byte[] { 0x45, 0x43, 0x53, 0x33 };
            MSLength = new byte[] { 0x30, 0x00, 0x00, 0x00 };
         }
         else
         {
            throw new Exception("Unknown Elliptic Curve " + ECOid);
         }
         // Standard curve point format: 0x04 concat X concat Y
         byte[] point = ConvertToByteArray(data.Value).Skip(1).ToArray();
         return ID.Concat(MSLength).Concat(point).ToArray();
      }

      /// <summary>
      /// EKData3 holds the signature as DER SEQUENCE[INTEGER r, INTEGER s]; Verify needs r followed
      /// by s, each as a 48-byte big-endian P-384 coordinate.
      /// </summary>
      static byte[] GetSignature(DerAsnType signature)
      {
         DerAsnSequence sequence = (DerAsnSequence)signature;
         byte[] r = ToCoordinate(((DerAsnInteger)sequence.Value[0]).Value);
         byte[] s = ToCoordinate(((DerAsnInteger)sequence.Value[1]).Value);
         return r.Concat(s).ToArray();
      }

      static byte[] ToCoordinate(BigInteger value)
      {
         byte[] bytes = value.ToByteArray(isUnsigned: true, isBigEndian: true);
         byte[] coordinate = new byte[48];
         bytes.CopyTo(coordinate, coordinate.Length - bytes.Length);
         return coordinate;
      }

      static byte[] ConvertToByteArray(BitArray bits)
      {
         // Rounds up to whole bytes: 776 bits give 97 bytes.
         byte[] ret = new byte[(bits.Length - 1) / 8 + 1];
         bits.CopyTo(ret, 0);
         // Reverses the whole array to undo the order in which BitArray.CopyTo packed the bits.
         return ret.Reverse().ToArray();
      }
   }
}
