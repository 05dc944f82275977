// A plain stand-in for the Unity engine: only the members this project calls, nothing rendered.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Net.Http;
    using Newtonsoft.Json;

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class GameObject
    {
        public bool activeSelf = true;

        public void SetActive(bool value) => activeSelf = value;
    }

    public class MonoBehaviour
    {
        public GameObject gameObject = new GameObject();

        public void StartCoroutine(IEnumerator routine)
        {
            // Runs the routine to its end at once, while Unity resumes a coroutine over later
            // frames.
            while (routine.MoveNext())
            {
            }
        }

        public static void Destroy(object obj)
        {
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Directory.GetCurrentDirectory();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WWW : IDisposable
    {
        public byte[] bytes;
        public string error = string.Empty;

        public WWW(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : new HttpClient().GetByteArrayAsync(uri).Result;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);

        public void Dispose()
        {
        }
    }

    public class Texture2D
    {
        private byte[] m_data;

        public Texture2D(int width, int height)
        {
        }

        /// <summary>
        /// Keeps the raw bytes and always returns true, whereas Unity decodes PNG or JPG data and
        /// returns false on bad data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            m_data = data;
            return true;
        }

        public byte[] EncodeToPNG() => m_data;
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
    }
}

namespace UnityEngine.UI
{
    public class RawImage
    {
        public Texture2D texture;
    }
}
