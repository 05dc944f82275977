/*
 * Keeps two copies of the promo data: the stored one, read from crosspromo.json under the
 * persistent data path when constructed and rewritten by OnLoadSuccess, and a downloaded one from
 * SetDownloadedData. A caller parses a download, compares it with the stored lists, then promotes
 * it with OnLoadSuccess or drops it with CleanDownloadedData. OnLoadFailed clears the load time so
 * that the next IsIntervalValid check passes.
 */
namespace CrossPromo
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using IconData = CrossPromoPersisterData.IconData;

    public class CrossPromoPersister
    {
        private readonly string m_path = Path.Combine(Application.persistentDataPath, "crosspromo.json");

        private CrossPromoPersisterData m_storedData;
        private CrossPromoPersisterData m_downloadedData;
        private DateTime? m_lastLoadTime;

        public CrossPromoPersister()
        {
            m_storedData = File.Exists(m_path) ? JsonUtility.FromJson<CrossPromoPersisterData>(File.ReadAllText(m_path)) : new CrossPromoPersisterData();
        }

        public CrossPromoPersisterData StoredData()
        {
            return m_storedData;
        }

        public CrossPromoPersisterData DownloadedData()
        {
            return m_downloadedData;
        }

        public bool SetDownloadedData(string json)
        {
            try
            {
                m_downloadedData = JsonUtility.FromJson<CrossPromoPersisterData>(json);
            }
            catch (Exception)
            {
                return false;
            }

            // A parse that gives null counts as a failure and leaves the load time as it was.
            if (m_downloadedData == null)
                return false;
            m_lastLoadTime = DateTime.Now;
            return true;
        }

        public bool IsIntervalValid(int interval)
        {
            // The clock starts at a successful parse, not at OnLoadSuccess. For example, interval
            // 60 blocks reloads for a minute after one, while interval 0 passes at once.
            return m_lastLoadTime == null || (DateTime.Now - m_lastLoadTime.Value).TotalSeconds >= interval;
        }

        public void OnLoadFailed()
        {
            m_lastLoadTime = null;
        }

        public void OnLoadSuccess()
        {
            m_storedData = m_downloadedData;
            File.WriteAllText(m_path, JsonUtility.ToJson(m_storedData));
        }

        public void CleanDownloadedData()
        {
            m_downloadedData = null;
        }

        public bool IsTotalDataSimilar(List<IconData> list, List<IconData> storedList)
        {
            return list.Count == storedList.Count;
        }

        public bool IsInStoredData(List<IconData> storedList, IconData icon, int index)
        {
            if (index >= 0)
                return index < storedList.Count && storedList[index].img == icon.img;
            return storedList.Exists(stored => stored.img == icon.img);
        }
    }
}
