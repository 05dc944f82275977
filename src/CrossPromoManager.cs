namespace CrossPromo
{
    using Norvelix.Audio;
    using Norvelix.Core;
    using Norvelix.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using UnityEngine;

    public class CrossPromoManager : MonoBehaviour, ISystem
    {
        public const string m_folderName = "crosspromo";

        [Header("Customization Area")]
        public string m_jsonUrlIOS;

        public string m_jsonUrlAndroid;
        public int m_loadJsonInterval;

        [Header("System Area")]
        public CrossPromoBanner m_banner;
        public CrossPromoPopup m_popup;
        public List<int> m_indexSceneBanner;
        public List<int> m_indexScenePopup;

        private GamePersisters m_gamePersisters;
        private CrossPromoPersister m_persister;
        private SfxManager m_sfxManager;

        private int m_currentSceneIndex;

        private string m_jsonURL;
        private bool m_isImagesDownloadFailed;
        private bool m_isDifferentVersion;
        private bool m_isGameStart;
        private bool m_isDownloading;
        private bool m_isSystemAdsOn;

        #region initial setup

        public void InitSystem()
        {
#if UNITY_IOS
            m_jsonURL = m_jsonUrlIOS;
#else
            m_jsonURL = m_jsonUrlAndroid;
#endif
            m_isGameStart = true;
            m_isSystemAdsOn = true;
        }

        public void StartSystem(CavEngine engine)
        {
            m_sfxManager = engine.GetSystem<AudioSystem>().GetManager<SfxManager>();
            m_gamePersisters = engine.GetSystem<GamePersisters>();
            m_persister = m_gamePersisters.GetPersister<CrossPromoPersister>();

            DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/" + m_folderName);
            if (!dir.Exists)
                dir.Create();

            if (m_indexSceneBanner == null || m_indexSceneBanner.Count == 0)
                m_indexSceneBanner.Add(0);
            if (m_indexScenePopup == null || m_indexScenePopup.Count == 0)
                m_indexScenePopup.Add(0);

            m_banner.InitView(m_persister);
            ShowBanner(2);

            m_popup.InitView(m_persister);

            DownloadJson();
        }

        public void UpdateSystem(float dt)
        {
            m_banner.UpdateView(dt);
            m_popup.UpdateView(dt);
        }

        public void OnChangeScene(int index)
        {
            if (m_isGameStart)
            {
                m_isGameStart = false;
                return;
            }
            m_currentSceneIndex = index;
            DownloadJson();

            ShowBanner(2);
            ShowPopup(2);
        }

        #endregion initial setup

        #region logic

        public void DownloadJson()
        {
            if (m_isDownloading)
            {
                Debug.Log("cross promo : try to load json, but still downloading last request");
                return;
            }

            if (m_jsonURL == string.Empty)
            {
                Debug.Log("cross promo : empty json url");
                return;
            }

            if (m_persister.IsIntervalValid(m_loadJsonInterval))
                StartCoroutine(GetJson());
            else
                Debug.Log("cross promo : try to load json, but interval too short");
        }

        public void ShowBanner(int delay)
        {
            if (m_indexSceneBanner.Contains(m_currentSceneIndex) && m_persister.StoredData().banners.Count > 0)
                m_banner.Show(delay);
            else
                m_banner.Hide();
        }

        public void ShowPopup(int delay)
        {
            ShowPopup(delay, false);
        }

        public void ShowPopup(int delay, bool isAnyScene)
        {
            if ((m_indexScenePopup.Contains(m_currentSceneIndex) || isAnyScene) && m_persister.StoredData().popups.Count > 0 && m_isSystemAdsOn)
                m_popup.Show(delay);
        }

        public void SetAdsStatus(bool adStatus)
        {
            m_isSystemAdsOn = adStatus;
        }

        #endregion logic

        #region Json Download

        private IEnumerator GetJson()
        {
            m_isDownloading = true;

            using WWW www = new WWW(m_jsonURL);
            Debug.Log("cross promo : try to load json ");

            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("cross promo : load json  success");

                string json = Encoding.UTF8.GetString(www.bytes);

                if (m_persister.SetDownloadedData(json))
                    DownloadImages(m_persister.DownloadedData()); //do non-branch task that are time-consuming
                else
                    m_isDownloading = false;
            }
            else
            {
                Debug.Log("cross promo : Json Load Failed" + www.error);
                m_isImagesDownloadFailed = true;
                m_isDownloading = false;

                m_persister.OnLoadFailed();
            }
        }

        private IEnumerator LoadIconImages(List<CrossPromoPersisterData.IconData> iconData, List<CrossPromoPersisterData.IconData> storedIconData, bool isUsingOrder, System.Action onComplete)
        {
            if (!m_isDifferentVersion)
                m_isDifferentVersion = !m_persister.IsTotalDataSimilar(iconData, storedIconData);

            for (int iii = 0; iii < iconData.Count; iii++)
            {
                string fileName = CrossPromoUtils.GetFileName(iconData[iii].img);
                var path = m_folderName + "/" + fileName;

                if (!m_isDifferentVersion)
                {
                    if (!m_persister.IsInStoredData(storedIconData, iconData[iii], isUsingOrder ? iii : -1))
                        m_isDifferentVersion = true;
                }

                if (!File.Exists(Path.Combine(Application.persistentDataPath, path)))
                {
                    Texture2D downloadImage = new Texture2D(1, 1);
                    using WWW www = new WWW(iconData[iii].img);
                    Debug.Log("cross promo : Load Icon " + storedIconData + " " + iii + " - fileName : " + fileName);
                    yield return www;

                    if (string.IsNullOrEmpty(www.error))
                    {
                        www.LoadImageIntoTexture(downloadImage);
                        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, path), downloadImage.EncodeToPNG());
                        Destroy(downloadImage);
                    }
                    else
                    {
                        Debug.Log("cross promo : Load Failed" + www.error);
                        m_isImagesDownloadFailed = true;
                        m_persister.OnLoadFailed();

                        break;
                    }
                }
            }
            onComplete.Invoke();
        }

        private void DownloadImages(CrossPromoPersisterData downloadedData)
        {
            m_isImagesDownloadFailed = false;
            m_isDifferentVersion = false;
            Debug.Log("cross promo : Start downloading, Image banner total : " + downloadedData.banners.Count);
            StartCoroutine(LoadIconImages(downloadedData.banners, m_persister.StoredData().banners, true, () =>
            {
                if (!m_isImagesDownloadFailed)
                {
                    Debug.Log("cross promo : Start downloading, Image popup total : " + downloadedData.popups.Count);

                    StartCoroutine(LoadIconImages(downloadedData.popups, m_persister.StoredData().popups, true, () =>
                    {
                        if (!m_isImagesDownloadFailed && m_isDifferentVersion)
                        {
                            Debug.Log("cross promo : refresh stored json");
                            m_persister.OnLoadSuccess();
                            m_banner.RefreshIcons();
                            m_popup.RefreshIcon();
                            ShowBanner(0);
                        }

                        m_isDownloading = false;
                        m_persister.CleanDownloadedData();
                    }));
                }
                else
                {
                    m_isDownloading = false;
                }
            }));
        }

        #endregion Json Download
    }
}
