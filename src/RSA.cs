using System;
using System.Reflection;

class RSA
{
  public static void SimpleParseASN1(string publicKey, ref byte[] modulus, ref byte[] exponent)
  {
    byte[] encodedPublicKey = Convert.FromBase64String(publicKey);
    // If the runtime lacks Mono.Security.ASN1, GetType returns null and the next line throws.
    Type asn1Type = Type.GetType("Mono.Security.ASN1");
    ConstructorInfo asn1constructor = asn1Type.GetConstructor(new Type[] { typeof(byte[]) });

    PropertyInfo piValue = asn1Type.GetProperty("Value");
    PropertyInfo piItem = asn1Type.GetProperty("Item");

    // Decode the ASN and get the item at #1, which is the Contents property.
    object asn1 = asn1constructor.Invoke(new object[] { encodedPublicKey });
    object asn2 = piItem.GetValue(asn1, new object[] { 1 });
    byte[] asn2Contents = (byte[])piValue.GetValue(asn2, null);

    // Skip the leading byte of the asn2 contents.
    byte[] asn2Fill = new byte[asn2Contents.Length - 1];
    // That byte is the BIT STRING's unused-bits count, not key data.
    Array.Copy(asn2Contents, 1, asn2Fill, 0, asn2Contents.Length - 1);

    // Decode the Contents ASN property from asn2... it is a set.
    object asn3 = asn1constructor.Invoke(new object[] { asn2Fill });

    // We create a new set from the contents Item index 0 and 1.
    object asn4 = piItem.GetValue(asn3, new object[] { 0 });
    object asn5 = piItem.GetValue(asn3, new object[] { 1 });

    // Modulus comes before exponent in the key sequence.
    modulus = (byte[])piValue.GetValue(asn4, null);
    exponent = (byte[])piValue.GetValue(asn5, null);
  }
}
