/*
 * Tests the cross-promo manager with file URLs in a fresh temp folder per test. Promo JSON and
 * image files are written there, the manager is started, and the tests check the stored data, the
 * image cache and which image each view shows. Each image file holds its own name, which the stub
 * texture returns from EncodeToPNG.
 */
using System.Text;
using CrossPromo;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrossPromoTests
{
    /// <summary>
    /// Set in a field initializer, so every path built from persistentDataPath afterwards,
    /// including the persister's file, points into this test's folder.
    /// </summary>
    private readonly string m_dir = Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    private CrossPromoPersister m_persister;
    private CrossPromoManager m_manager;

    private string Promo(string[] banners, params string[] popups)
    {
        // Icons become files holding their own name, referenced by file URL. The JSON always goes
        // to promo.json, so a later Promo call changes what the same URL returns.
        string Icons(string[] names) => string.Join(",", names.Select(name => "{\"img\":\"" + Serve(name, name) + "\"}"));
        return Serve("promo.json", "{\"banners\":[" + Icons(banners) + "],\"popups\":[" + Icons(popups) + "]}");
    }

    private string Serve(string name, string content)
    {
        File.WriteAllText(Path.Combine(m_dir, name), content);
        return new Uri(Path.Combine(m_dir, name)).AbsoluteUri;
    }

    private void Start(string jsonUrl)
    {
        m_manager = new CrossPromoManager
        {
            m_jsonUrlAndroid = jsonUrl,
            m_banner = new CrossPromoBanner { m_image = new RawImage() },
            m_popup = new CrossPromoPopup { m_image = new RawImage() },
            m_indexSceneBanner = new List<int> { 0 },
            m_indexScenePopup = new List<int> { 1 },
        };
        GamePersisters persisters = new GamePersisters();
        ISystem system = m_manager;
        system.InitSystem();
        system.StartSystem(new CavEngine(new AudioSystem(), persisters));
        system.OnChangeScene(0);
        m_persister = persisters.GetPersister<CrossPromoPersister>();
    }

    private static string Shown(RawImage image)
    {
        return Encoding.UTF8.GetString(image.texture.EncodeToPNG());
    }

    private void Update(int frames)
    {
        for (int frame = 0; frame < frames; frame++)
            m_manager.UpdateSystem(1);
    }

    [Fact]
    public void StartCachesImagesAndARestartFindsThem()
    {
        Start(Promo(new[] { "b1.png" }, "p1.png"));
        Assert.Equal("p1.png", File.ReadAllText(Path.Combine(m_dir, "crosspromo", "p1.png")));
        // A fresh persister rereads crosspromo.json, which shows the set was written to disk.
        Assert.EndsWith("b1.png", new CrossPromoPersister().StoredData().banners.Single().img);

        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Start(string.Empty);
        Assert.Contains("cross promo : empty json url", log.ToString());
    }

    [Fact]
    public void IntervalBadJsonAndFailedImageKeepTheStoredDataUntilANewSetLoads()
    {
        Start(Promo(new[] { "b1.png" }));
        // With a 60-second interval the two-banner set is ignored until OnLoadFailed clears the
        // load time.
        m_manager.m_loadJsonInterval = 60;
        Promo(new[] { "b1.png", "b2.png" });
        m_manager.OnChangeScene(0);
        Assert.Single(m_persister.StoredData().banners);
        m_persister.OnLoadFailed();
        m_manager.OnChangeScene(0);
        Assert.Equal(2, m_persister.StoredData().banners.Count);

        m_manager.m_loadJsonInterval = 0;
        // Bad JSON, and then a set whose b3.png is missing, both keep b2.png as the stored second
        // banner until b3.png exists.
        Serve("promo.json", "not json");
        m_manager.OnChangeScene(0);
        Promo(new[] { "b1.png", "b3.png" });
        File.Delete(Path.Combine(m_dir, "b3.png"));
        m_manager.OnChangeScene(0);
        Assert.EndsWith("b2.png", m_persister.StoredData().banners[1].img);
        Serve("b3.png", "b3.png");
        m_manager.OnChangeScene(0);
        Assert.EndsWith("b3.png", m_persister.StoredData().banners[1].img);
    }

    [Fact]
    public void BannerShowsAfterItsDelayTurnsAndHidesOffItsScenes()
    {
        Start(Promo(new[] { "b1.png", "b2.png" }));
        CrossPromoBanner banner = m_manager.m_banner;
        // This second scene-0 change comes after the one in Start. The banner shows on the second
        // update and swaps after five more, matching the default m_changeInterval.
        m_manager.OnChangeScene(0);
        Update(1);
        Assert.False(banner.gameObject.activeSelf);
        Update(1);
        Assert.Equal("b1.png", Shown(banner.m_image));
        Update(5);
        Assert.Equal("b2.png", Shown(banner.m_image));
        // Scene 2 is not listed in m_indexSceneBanner.
        m_manager.OnChangeScene(2);
        Assert.False(banner.gameObject.activeSelf);
    }

    [Fact]
    public void PopupOpensOnItsSceneUnlessAdsAreOff()
    {
        Start(Promo(new string[0], "p1.png"));
        CrossPromoPopup popup = m_manager.m_popup;
        // With ads off, a popup request opens nothing. With ads on, scene 1 opens the popup on the
        // second update.
        m_manager.SetAdsStatus(false);
        m_manager.ShowPopup(0, true);
        Update(3);
        Assert.False(popup.gameObject.activeSelf);

        m_manager.SetAdsStatus(true);
        m_manager.OnChangeScene(1);
        Update(1);
        Assert.False(popup.gameObject.activeSelf);
        Update(1);
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("p1.png", Shown(popup.m_image));
    }
}
