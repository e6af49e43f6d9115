// Stand-in for EasyMobile's Sharing, StoreReview and NativeUI: the picture is written to a file, the rest is logged.
using System.IO;
using UnityEngine;

namespace EasyMobile
{
    public static class Sharing
    {
        /// <summary>Saves the picture as filename.png in the data folder, where the share sheet would take it from.</summary>
        public static void ShareTexture2D(Texture2D texture, string filename, string message = "", string subject = "")
        {
            string path = Path.Combine(Application.persistentDataPath, filename + ".png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            Debug.Log("Sharing: " + path + " with the message '" + message + "'");
        }
    }

    public static class StoreReview
    {
        private static bool s_requested;

        /// <summary>False once a rating was asked for: the cooling-off period between requests lasts days.</summary>
        public static bool CanRequestRating()
        {
            return !s_requested;
        }

        public static void RequestRating()
        {
            s_requested = true;
            Debug.Log("StoreReview: the player was asked to rate the game");
        }
    }

    public static class NativeUI
    {
        public static void Alert(string title, string message)
        {
            Debug.Log("NativeUI alert: " + title + ": " + message);
        }
    }
}
