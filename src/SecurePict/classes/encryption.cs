/*
 * Encrypts and decrypts strings with AES-128, using a key derived from the user identifier that
 * PrivateID reads. Both methods derive the same key and IV from that id, so text encrypted here
 * decrypts on the same device. Ciphertext travels as Base64, and either method returns an empty
 * string when any step throws.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Phone.Info;
using System.Windows;

namespace SecurePict.classes
{
    public class strings {
        #region encrypttion
        public static string EncryptString(string Str, string Password) {//encrypt the string
            try {
                using (Aes myAes = new AesManaged()) {
                    // PBKDF2 runs with its default iteration count and uses the id's own UTF-8
                    // bytes as salt; 16 bytes give a 128-bit key.
                    Rfc2898DeriveBytes EncodingKey = new Rfc2898DeriveBytes(PrivateID, Encoding.UTF8.GetBytes(PrivateID));
                    myAes.Key = EncodingKey.GetBytes(16);//derive key and vi
                    myAes.IV = myAes.Key;

                    using (MemoryStream CryptStream = new MemoryStream()) {//declare new cryptostream
                        using (CryptoStream EncryptStream = new CryptoStream(CryptStream, myAes.CreateEncryptor(), CryptoStreamMode.Write)) {
                            byte[] toEncrypt = Encoding.UTF8.GetBytes(Str);//turn the text into a byte array

                            EncryptStream.Write(toEncrypt, 0, toEncrypt.Length);
                            // FlushFinalBlock writes the padded last block before ToArray reads
                            // the stream.
                            EncryptStream.FlushFinalBlock();
                        }
                        return Convert.ToBase64String(CryptStream.ToArray());//returns the string
                    }
                }
            }
            catch {
                return "";
            }
        }

        public static string DecryptString(string Str, string Password) {//decrypt the string
            try {
                using (Aes myAes = new AesManaged()) {
                    Rfc2898DeriveBytes DecodingKey = new Rfc2898DeriveBytes(PrivateID, Encoding.UTF8.GetBytes(PrivateID));
                    myAes.Key = DecodingKey.GetBytes(16);//derive key and vi
                    myAes.IV = myAes.Key;

                    using (MemoryStream CryptStream = new MemoryStream()) {
                        using (CryptoStream DecryptStream = new CryptoStream(CryptStream, myAes.CreateDecryptor(), CryptoStreamMode.Write)) {
                            byte[] toDecrypt = Convert.FromBase64String(Str);//turn the encrypted text into a byte array
                            DecryptStream.Write(toDecrypt, 0, toDecrypt.Length);
                            // Flush does not finish decryption. The last block is unpadded and
                            // written when the CryptoStream is disposed at the end of this using,
                            // which is why ToArray runs after it.
                            DecryptStream.Flush();
                        }

                        byte[] tmpDecrypt = CryptStream.ToArray();//turn the stream into an array
                        return Encoding.UTF8.GetString(tmpDecrypt, 0, tmpDecrypt.Length);//return the decrypted text
                    }
                }
            }
            catch {
                return "";
            }
        }
        #endregion

        public static string PrivateID {
            get {
                try {
                    string value = (string)UserExtendedProperties.GetValue("ANID");//the ANID is the anonymous id of the phone's user
                    // Takes 32 characters starting at index 2. A missing, non-string or too-short
                    // value throws, which sends the getter to the fallback string.
                    return value.Substring(2, 32);
                }
                catch {
                    return "ffffffffffffffffffffffffffff";
                }
            }
        }
    }
}
