using System;
using System.IO;
using System.Reflection;

namespace Quest.Shared.Resources
{
    /// <summary>
    /// Reads the text of the embedded resources of an assembly.
    /// </summary>
    public class ResourceFileExtractor
    {
        #region Fields

        private readonly Assembly m_assembly;

        #endregion

        #region Constructors

        public ResourceFileExtractor(Assembly assembly)
        {
            m_assembly = assembly;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the text of the resource named <paramref name="fileName"/> (or ending with "." and that name).
        /// </summary>
        public string ReadFileFromRes(string fileName)
        {
            string resource = Array.Find(m_assembly.GetManifestResourceNames(), name => name == fileName || name.EndsWith("." + fileName, StringComparison.Ordinal));
            if (ReferenceEquals(resource, null))
            {
                throw new FileNotFoundException(string.Format("Resource {0} not found in {1}", fileName, m_assembly.GetName().Name), fileName);
            }
            using (var reader = new StreamReader(m_assembly.GetManifestResourceStream(resource)))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion
    }
}
