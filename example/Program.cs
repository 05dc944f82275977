// The start: does the framework's part. Arguments: <json url> [interval seconds]
using System.Collections.Generic;
using CrossPromo;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Serialization;
using UnityEngine.UI;

// Builds the manager from the command-line JSON URL and optional reload interval, starts it, then
// visits scenes 0, 1, 2 and 1 with twelve one-second updates after each change.
ISystem system = new CrossPromoManager
{
    m_jsonUrlAndroid = args.Length > 0 ? args[0] : string.Empty,
    m_loadJsonInterval = args.Length > 1 ? int.Parse(args[1]) : 0,
    m_banner = new CrossPromoBanner { m_image = new RawImage() },
    m_popup = new CrossPromoPopup { m_image = new RawImage() },
    m_indexSceneBanner = new List<int> { 0, 1 },
    m_indexScenePopup = new List<int> { 1 },
};
system.InitSystem();
system.StartSystem(new CavEngine(new AudioSystem(), new GamePersisters()));
foreach (int scene in new[] { 0, 1, 2, 1 })
{
    system.OnChangeScene(scene);
    for (int frame = 0; frame < 12; frame++)
        system.UpdateSystem(1);
}
