// A plain stand-in for the maker's game framework: only the members this project calls.
namespace Norvelix.Core
{
    using System.Linq;

    public interface ISystem
    {
        void InitSystem();

        void StartSystem(CavEngine engine);

        void UpdateSystem(float dt);

        void OnChangeScene(int index);
    }

    public class CavEngine
    {
        private readonly object[] m_systems;

        public CavEngine(params object[] systems)
        {
            m_systems = systems;
        }

        public T GetSystem<T>() => m_systems.OfType<T>().First();
    }
}

namespace Norvelix.Audio
{
    public class SfxManager
    {
    }

    public class AudioSystem
    {
        public T GetManager<T>() where T : new() => new T();
    }
}

namespace Norvelix.Serialization
{
    using System;
    using System.Collections.Generic;

    public class GamePersisters
    {
        private readonly Dictionary<Type, object> m_persisters = new Dictionary<Type, object>();

        public T GetPersister<T>() where T : new()
        {
            if (!m_persisters.TryGetValue(typeof(T), out object persister))
                m_persisters[typeof(T)] = persister = new T();
            return (T)persister;
        }
    }
}
