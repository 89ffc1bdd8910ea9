/*
 * Checks and stores an activation key tied to this device: the expected key is the device id from
 * DeviceService passed through SimpleCrypt.Encrypt, and the key last given to Activate is kept in
 * preferences.
 */
using System;
using Melvador.Services;
using Microsoft.Maui.Storage;

namespace Melvador
{
    public static class LicenseService
    {
        const string LicenseKey = "APP_LICENSE";

        public static string EncryptSTR(string s)
        {
            return SimpleCrypt.Encrypt(s);
        }

        public static bool IsActivated()
        {
            var deviceId = DeviceService.GetDeviceId();

            var savedLicense = Preferences.Get(LicenseKey, "");

            if (string.IsNullOrEmpty(savedLicense))
                return false;

            return savedLicense == EncryptSTR(deviceId);
        }

        public static bool Activate(string key)
        {
            var license = EncryptSTR(DeviceService.GetDeviceId());

            if (string.IsNullOrWhiteSpace(key))
                return false;

            // The trimmed key is stored before the comparison, so a wrong key still overwrites any
            // key saved earlier.
            Preferences.Set(LicenseKey, key.Trim());


            if (key.Trim() == license)
                return true;
            else
                return false;
        }
    }
}
