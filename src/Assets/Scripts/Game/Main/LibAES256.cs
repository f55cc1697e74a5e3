using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace DorteRixEngine
{
    // AES-256으로 암호화된 텍스트 파일 읽기/쓰기 (랭킹 파일 rank103)
    public class LibAES256 : Singleton<LibAES256>
    {
        private static readonly byte[] m_key = SHA256.HashData(Encoding.UTF8.GetBytes("DorteRixEngine.LibAES256"));

        public string Read(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_key;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                byte[] plain = aes.DecryptCbc(data.AsSpan(16).ToArray(), iv);
                return Encoding.UTF8.GetString(plain);
            }
        }

        public void Write(string path, string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_key;
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(aes.IV, 0, aes.IV.Length);
                    fs.Write(cipher, 0, cipher.Length);
                }
            }
        }
    }
}
