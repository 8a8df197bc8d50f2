using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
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

        private IDictionary m_savedValues = new Hashtable();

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

        /// <summary>
        /// Gets the value set for <paramref name="option"/>, else the one read from a saved snapshot, else its default.
        /// </summary>
        public T Get<T>(Option<T> option)
        {
            object value;
            if (m_values.TryGetValue(option, out value))
            {
                return (T)value;
            }
            var text = m_savedValues[option.Name] as string;
            return ReferenceEquals(text, null) ? option.DefaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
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

        /// <summary>
        /// Writes the values set for the options of <paramref name="group"/> into <paramref name="properties"/>, as texts by the options' names.
        /// </summary>
        internal void Save(IDictionary properties, string group)
        {
            foreach (KeyValuePair<Option, object> pair in m_values)
            {
                if (pair.Key.Group == group && !ReferenceEquals(pair.Value, null))
                {
                    properties[pair.Key.Name] = pair.Value is DateTime ? ((DateTime)pair.Value).ToString("o", CultureInfo.InvariantCulture)
                        : TypeDescriptor.GetConverter(pair.Value).ConvertToInvariantString(pair.Value);
                }
            }
        }

        /// <summary>
        /// Reads the values that <see cref="Save"/> wrote; <see cref="Get"/> gives them for the options not set.
        /// </summary>
        internal void Read(IDictionary properties)
        {
            m_savedValues = properties;
        }

        #endregion
    }
}
