/*
 * Cycles banner textures loaded from the local image cache. Show arms a countdown, and each
 * UpdateView tick lowers it, showing the first image when it runs out and the next one every
 * m_changeInterval seconds. RefreshIcons must follow any change to the stored banners so that
 * indices keep matching that list.
 */
namespace CrossPromo
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CrossPromoBanner : MonoBehaviour
    {
        public RawImage m_image;
        public float m_changeInterval = 5;

        private CrossPromoPersister m_persister;
        private List<Texture2D> m_icons = new List<Texture2D>();
        private int m_index;
        private float m_timeLeft;
        private bool m_isShowing;

        public void InitView(CrossPromoPersister persister)
        {
            m_persister = persister;
            RefreshIcons();
            Hide();
        }

        public void Show(int delay)
        {
            m_isShowing = true;
            m_timeLeft = delay;
            m_index = -1;
        }

        public void Hide()
        {
            m_isShowing = false;
            gameObject.SetActive(false);
            Debug.Log("cross promo : hide banner");
        }

        public void UpdateView(float dt)
        {
            m_timeLeft -= dt;
            // A negative m_index means nothing is shown yet, so a single icon still appears once
            // but never swaps. With two icons, after Show(2) and ticks of dt 1, the second tick
            // shows index 0 and the seventh shows index 1.
            if (m_isShowing && m_timeLeft <= 0 && (m_index < 0 || m_icons.Count > 1))
            {
                m_index = (m_index + 1) % m_icons.Count;
                m_timeLeft = m_changeInterval;
                m_image.texture = m_icons[m_index];
                gameObject.SetActive(true);
                Debug.Log("cross promo : show banner " + m_persister.StoredData().banners[m_index].img);
            }
        }

        public void RefreshIcons()
        {
            m_icons.Clear();
            foreach (var banner in m_persister.StoredData().banners)
                m_icons.Add(CrossPromoUtils.LoadCachedImage(banner.img));
            m_index = -1;
        }
    }
}
