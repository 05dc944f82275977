/*
 * JSON shape of the promo data: two lists of image URLs, banners and popups, each empty by
 * default.
 */
namespace CrossPromo
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class CrossPromoPersisterData
    {
        public List<IconData> banners = new List<IconData>();
        public List<IconData> popups = new List<IconData>();

        [Serializable]
        public class IconData
        {
            public string img;
        }
    }
}
