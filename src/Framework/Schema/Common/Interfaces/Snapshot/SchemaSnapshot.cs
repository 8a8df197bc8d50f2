using System;
using System.Data;
using System.IO;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Shared;
using SnapshotLoader = Quest.Schema.Common.Snapshot.SnapshotLoader;

namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// A snapshot of a database's schema: its tables and its metadata.
    /// A saved snapshot is its DataSet written as XML with its schema, carrying its platform and its header metadata.
    /// </summary>
    public sealed class SchemaSnapshot
    {
        #region Fields

        private const string PlatformProperty = "Platform";

        private readonly DataSet m_data;

        private readonly OptionsStorage m_metadata;

        #endregion

        #region Constructors

        private SchemaSnapshot(DataSet data, ProviderPlatforms platform)
        {
            m_data = data;
            m_metadata = new OptionsStorage(platform, OptionGroups.Snapshot.Header, OptionGroups.Snapshot.Load, OptionGroups.Snapshot.LoadExtra);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the tables of the snapshot.
        /// </summary>
        public DataSet Data
        {
            get { return m_data; }
        }

        public OptionsStorage Metadata
        {
            get { return m_metadata; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a filler of a new snapshot whose metadata holds the values of <paramref name="metadata"/>.
        /// </summary>
        public static SchemaSnapshotFiller CreateFiller(ProviderPlatforms platform, OptionsStorage metadata)
        {
            var data = new DataSet(SnapshotLoader.DataSetName);
            data.ExtendedProperties[PlatformProperty] = platform.ToString();
            var snapshot = new SchemaSnapshot(data, platform);
            if (!ReferenceEquals(metadata, null))
            {
                snapshot.Metadata.Apply(metadata, ApplyConfig.OverrideWithoutEvents);
            }
            return new SchemaSnapshotFiller(snapshot);
        }

        /// <summary>
        /// Reads a saved snapshot.
        /// </summary>
        public static SchemaSnapshot Create(Stream stream)
        {
            var data = new DataSet();
            data.ReadXml(stream, XmlReadMode.ReadSchema);
            var snapshot = new SchemaSnapshot(data, ReadPlatform(data));
            snapshot.m_metadata.Read(data.ExtendedProperties);
            return snapshot;
        }

        /// <summary>
        /// Reads the platform of the snapshot saved at <paramref name="path"/>; true when it is <paramref name="platform"/>.
        /// </summary>
        public static bool CheckPlatform(ProviderPlatforms platform, string path, out SchemaSnapshotPlatform snapshotPlatform)
        {
            var data = new DataSet();
            data.ReadXmlSchema(path);
            snapshotPlatform = new SchemaSnapshotPlatform(ReadPlatform(data));
            return snapshotPlatform.Platform == platform;
        }

        /// <summary>
        /// Saves the snapshot in the form that <see cref="Create"/> reads.
        /// </summary>
        public void Save(Stream stream)
        {
            m_metadata.Save(m_data.ExtendedProperties, OptionGroups.Snapshot.Header);
            m_data.WriteXml(stream, XmlWriteMode.WriteSchema);
        }

        private static ProviderPlatforms ReadPlatform(DataSet data)
        {
            if (data.DataSetName != SnapshotLoader.DataSetName)
            {
                throw new InvalidDataException("Not a schema snapshot.");
            }
            return (ProviderPlatforms)Enum.Parse(typeof(ProviderPlatforms), (string)data.ExtendedProperties[PlatformProperty]);
        }

        #endregion
    }
}
