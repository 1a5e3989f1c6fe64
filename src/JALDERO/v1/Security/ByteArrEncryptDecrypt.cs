/*
 * XORs byte arrays in place with a repeating key table, using the low byte of each int entry.
 * Encode and Decode do the same thing, so applying one key twice restores the input. EncryptBytes
 * and DecrypteBytes each transform the whole array with their own table and return the array they
 * were given.
 */
using System;
using JALDERO.v1.Security;

namespace JALDERO.v1.Security
{
    public class ByteArrEncryptDecrypt : IByteArrEncryptDecrypt
    {
        public ByteArrEncryptDecrypt()
        {
        }

        public static readonly int[] GAMESERVER_TO_CLIENT_KEY = new int[] { /* KEY_PLACEHOLDER */ 0 };
        public static readonly int[] CLIENT_TO_GAMESERVER_KEY = new int[] { /* KEY_PLACEHOLDER */ 0 };

        /// <summary>
        /// Byte offset+i uses Key[(i + keyoffset) % keylen]; with keyoffset 1 and three entries,
        /// bytes take entries 1, 2, 0, 1. An empty key or a range past the buffer throws, which is
        /// logged, and bytes already processed stay changed.
        /// </summary>
        public void Encode(ref byte[] buff, int offset, int[] Key, int keyoffset, int len)
        {
            try
            {

                int keylen = Key.Length;
                for (int i = 0; i < len; ++i)
                {
                    buff[i + offset] = (byte)(buff[i + offset] ^ (byte)Key[(i + keyoffset) % keylen]);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        //解密
        public void Decode(ref byte[] buff, int offset, int[] Key, int keyoffset, int len)
        {
            try
            {
                int keylen = Key.Length;
                for (int i = 0; i < len; ++i)
                {
                    buff[i + offset] = (byte)(buff[i + offset] ^ (byte)Key[(i + keyoffset) % keylen]);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        public byte[] EncryptBytes(byte[] data)
        {
            Encode(ref data, 0, GAMESERVER_TO_CLIENT_KEY, 0, data.Length);
            return data;
        }
        public byte[] DecrypteBytes(byte[] data)
        {
            Decode(ref data, 0, CLIENT_TO_GAMESERVER_KEY, 0, data.Length);
            return data;
        }
    }
}
