/*
 * Shows one popup image per Show call. UpdateView counts the delay down, and when it runs out it
 * moves to the next stored popup, wrapping around the list, loads its texture from the image cache
 * and activates the view.
 */
namespace CrossPromo
{
    using UnityEngine;
    using UnityEngine.UI;

    public class CrossPromoPopup : MonoBehaviour
    {
        public RawImage m_image;

        private CrossPromoPersister m_persister;
        private int m_index = -1;
        private float m_timeLeft;
        private bool m_isPending;

        public void InitView(CrossPromoPersister persister)
        {
            m_persister = persister;
            gameObject.SetActive(false);
        }

        public void Show(int delay)
        {
            m_isPending = true;
            m_timeLeft = delay;
        }

        public void UpdateView(float dt)
        {
            m_timeLeft -= dt;
            if (m_isPending && m_timeLeft <= 0)
            {
                m_isPending = false;
                // m_index starts at -1, so the first opening uses index 0. RefreshIcon wraps it,
                // so index 3 over two popups becomes 1.
                m_index++;
                RefreshIcon();
                gameObject.SetActive(true);
                Debug.Log("cross promo : show popup " + m_persister.StoredData().popups[m_index].img);
            }
        }

        public void RefreshIcon()
        {
            var popups = m_persister.StoredData().popups;
            if (m_index >= 0 && popups.Count > 0)
            {
                m_index %= popups.Count;
                m_image.texture = CrossPromoUtils.LoadCachedImage(popups[m_index].img);
            }
        }
    }
}
