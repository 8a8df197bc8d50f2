using System.Collections.Generic;
using Quest.Shared;

namespace Quest.Schema.Common.Interfaces.Options
{
    /// <summary>
    /// The values of the options of some groups; an option without a value has its default.
    /// </summary>
    public sealed class OptionsStorage
    {
        #region Fields

        private readonly bool m_onlyGroups;

        private readonly HashSet<string> m_groups;

        private readonly Dictionary<Option, object> m_values = new Dictionary<Option, object>();

        #endregion

        #region Constructors

        public OptionsStorage(ProviderPlatforms platform, params string[] groups)
            : this(platform, false, groups)
        {
        }

        /// <param name="platform">The platform whose options these are.</param>
        /// <param name="onlyGroups">True: <see cref="Apply"/> copies only the options of the groups.</param>
        /// <param name="groups">The groups of options.</param>
        public OptionsStorage(ProviderPlatforms platform, bool onlyGroups, params string[] groups)
        {
            m_onlyGroups = onlyGroups;
            m_groups = new HashSet<string>(groups);
        }

        #endregion

        #region Methods

        public T Get<T>(Option<T> option)
        {
            object value;
            return m_values.TryGetValue(option, out value) ? (T)value : option.DefaultValue;
        }

        public void Set<T>(Option<T> option, T value)
        {
            m_values[option] = value;
        }

        /// <summary>
        /// Copies the values that <paramref name="source"/> holds.
        /// </summary>
        public void Apply(OptionsStorage source, ApplyConfig config)
        {
            foreach (KeyValuePair<Option, object> pair in source.m_values)
            {
                if ((m_onlyGroups || (config & ApplyConfig.ApplyToSet) != 0) && !m_groups.Contains(pair.Key.Group))
                {
                    continue;
                }
                if ((config & ApplyConfig.OverrideWithoutEvents) != 0 || !m_values.ContainsKey(pair.Key))
                {
                    m_values[pair.Key] = pair.Value;
                }
            }
        }

        #endregion
    }
}
