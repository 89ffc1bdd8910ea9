/*
 * Produces a per-device identifier: the first call hashes the device's manufacturer and model and
 * stores the result in app preferences, and later calls return that stored value.
 */
using System;
using System.Text;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace Melvador
{
    public static class DeviceService
    {
        const string DeviceKey = "DEVICE_ID";

        public static string GetDeviceId()
        {
            var id = Preferences.Get(DeviceKey, string.Empty);

            if (string.IsNullOrEmpty(id))
            {
                id = GenerateShortId(12);
                Preferences.Set(DeviceKey, id);
            }

            return id;
        }


          static string GenerateShortId(int length)
        {
            var raw = DeviceInfo.Current.Manufacturer + "-" + DeviceInfo.Current.Model;
            raw = raw.Replace(" ", "").Replace("_", "").Replace(".", "");
            // The uppercase hex of a SHA-256 digest is 64 characters, so a length above 64 makes
            // Substring throw.
            string Hex = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(raw))).Substring(0, length);
            

            return Hex;
        }

    }
}
