/*
 * Loads a cached image by URL: the query string is cut off and the last path segment names the
 * file, so .../b.png?v=2 reads b.png from the manager's folder under the persistent data path.
 */
namespace CrossPromo
{
    using System.IO;
    using UnityEngine;

    public static class CrossPromoUtils
    {
        public static string GetFileName(string url)
        {
            return Path.GetFileName(url.Split('?')[0]);
        }

        public static Texture2D LoadCachedImage(string url)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, CrossPromoManager.m_folderName, GetFileName(url))));
            return texture;
        }
    }
}
