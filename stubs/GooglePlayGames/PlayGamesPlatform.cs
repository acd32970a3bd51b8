// Stand-in for the Google Play Games service (not available here): the signed-in account and the
// cloud save slots. The account is the GPGS_ACCOUNT setting (an environment variable); without it
// nobody is signed in. A slot is a file under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        // The signed-in account, or null.
        public static string account
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("GPGS_ACCOUNT");
                return string.IsNullOrEmpty(value) ? null : value;
            }
        }

        static string SlotPath(string slotName)
        {
            return Path.Combine(Application.persistentDataPath, "CloudSlot_" + slotName + ".xml");
        }

        // The slot's data, or null when nobody is signed in or the slot is empty.
        public static string ReadSlot(string slotName)
        {
            if (account == null || !File.Exists(SlotPath(slotName)))
                return null;
            return File.ReadAllText(SlotPath(slotName));
        }

        // Returns false when nobody is signed in.
        public static bool WriteSlot(string slotName, string data)
        {
            if (account == null)
                return false;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(SlotPath(slotName), data);
            return true;
        }
    }
}
