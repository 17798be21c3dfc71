// Small working replacement for ZPlayerPrefs: integers kept encrypted (AES) in PlayerPrefs, under a key made
// from the name with the password and salt given to Initialize.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static byte[] key;

    public static void Initialize(string password, string salt)
    {
        key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 32);
    }

    public static void SetInt(string name, int value)
    {
        using Aes aes = Aes.Create();
        aes.Key = key;
        byte[] data = aes.EncryptCbc(BitConverter.GetBytes(value), aes.IV);
        PlayerPrefs.SetString(Key(name), Convert.ToBase64String(aes.IV) + ":" + Convert.ToBase64String(data));
    }

    public static int GetInt(string name)
    {
        string[] stored = PlayerPrefs.GetString(Key(name)).Split(':');
        if (stored.Length != 2) return 0;
        using Aes aes = Aes.Create();
        aes.Key = key;
        return BitConverter.ToInt32(aes.DecryptCbc(Convert.FromBase64String(stored[1]), Convert.FromBase64String(stored[0])));
    }

    private static string Key(string name) =>
        Convert.ToHexString(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(name)));
}
