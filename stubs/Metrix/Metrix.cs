// Stand-in for the Metrix SDK (ir.metrix.unity): events are written to the log; the user id is
// made once per install (kept in a file in the data folder) and handed to the listener on a later
// frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StubsInternal;

namespace ir.metrix.unity
{
    public static class Metrix
    {
        private const string UserIdFile = "metrix_user_id.txt";

        public static void NewEvent(string slug)
        {
            UnityEngine.Debug.Log("[Metrix] Event " + slug);
        }

        public static void NewEvent(string slug, Dictionary<string, string> attributes)
        {
            string text = string.Join(", ", attributes.Select(pair => pair.Key + "=" + pair.Value));
            UnityEngine.Debug.Log("[Metrix] Event " + slug + " {" + text + "}");
        }

        public static void SetStore(string storeName)
        {
            UnityEngine.Debug.Log("[Metrix] Store " + storeName);
        }

        public static void SetUserIdListener(Action<string> listener)
        {
            LaterFrame.Run(() =>
            {
                string userId = UserId();
                UnityEngine.Debug.Log("[Metrix] User id " + userId);
                listener(userId);
            });
        }

        private static string UserId()
        {
            string folder = UnityEngine.Application.persistentDataPath;
            string path = Path.Combine(folder, UserIdFile);
            if (File.Exists(path))
            {
                string saved = File.ReadAllText(path).Trim();
                if (saved.Length > 0)
                {
                    return saved;
                }
            }
            string userId = Guid.NewGuid().ToString();
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, userId);
            return userId;
        }
    }
}
